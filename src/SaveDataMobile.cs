using System;

/// <summary>
/// Tutorial state kept in the settings: the current step (-1 once it is over) and which of the
/// tutorial hints have been shown.
/// </summary>
[Serializable]
public class SaveDataMobile
{
    public float step;
    public bool Completed;
    public bool TUT_shooting;
    public bool TUT_team_main;
    public bool TUT_team_toverna;
    public bool TUT_team_upgrade;
    public bool TUT_town_go;
    public bool TUT_swimming;
    public bool TUT_market;
    public bool TUT_battle_event;
    public bool TUT_mail;
    public bool TUT_journal;
}
