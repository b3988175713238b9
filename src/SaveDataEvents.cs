using System;
using System.Collections.Generic;

/// <summary>
/// The saved progress of every event, matched back to the events by id when loaded.
/// </summary>
[Serializable]
public class SaveDataEvents : SaveDataBase
{
    public List<SaveDataEvent> events = new List<SaveDataEvent>();

    public override void CheckValues()
    {
        base.CheckValues();
        if (events == null)
        {
            events = new List<SaveDataEvent>();
        }
        events.RemoveAll(e => e == null || e.id == null);
        foreach (var e in events)
        {
            e.CheckValues();
        }
    }
}

/// <summary>
/// One event's state: its step (EXE), whether it is on, its block/unblock day counters, the
/// journal and map flags, and the saved values of its commands. The constructor's parameter
/// names match the JSON names, so it is also the one used when loading.
/// </summary>
[Serializable]
public class SaveDataEvent
{
    public string id;
    public bool enabled;
    public int_z EXE;
    public int_z toBlock;
    public int_z toUnblock;
    public bool newQwest;
    public bool showOnMap;
    public SaveDataCommand[] commands = new SaveDataCommand[0];

    public SaveDataEvent(string id, bool enabled, int_z EXE, int_z toBlock, int_z toUnblock, bool newQwest, bool showOnMap)
    {
        this.id = id;
        this.enabled = enabled;
        this.EXE = EXE;
        this.toBlock = toBlock;
        this.toUnblock = toUnblock;
        this.newQwest = newQwest;
        this.showOnMap = showOnMap;
    }

    public void CheckValues()
    {
        if (EXE == null || EXE.Get() < 0) EXE = new int_z(0);
        if (toBlock == null || toBlock.Get() < 0) toBlock = new int_z(0);
        if (toUnblock == null || toUnblock.Get() < 0) toUnblock = new int_z(0);
        if (commands == null)
        {
            commands = new SaveDataCommand[0];
        }
        // Commands from a damaged entry on are dropped, so those keep the event's own values.
        int valid = Array.FindIndex(commands, c => c == null || c.intP == null || c.journP == null);
        if (valid >= 0)
        {
            Array.Resize(ref commands, valid);
        }
    }
}

/// <summary>
/// The saved values of one command: its counter, its journal date and its flags.
/// </summary>
[Serializable]
public class SaveDataCommand
{
    public int_z intP;
    public int_z journP;
    public List<bool> boolP;

    public SaveDataCommand(int_z intP, int_z journP, List<bool> boolP)
    {
        this.intP = intP;
        this.journP = journP;
        this.boolP = boolP;
    }
}
