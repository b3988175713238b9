using System;

/// <summary>
/// Base of every record SavesManager reads and writes as "TSF" plus JSON. CheckValues runs after
/// each load and repairs values an older or damaged file left out of range.
/// </summary>
[Serializable]
public class SaveDataBase
{
    public virtual void CheckValues()
    {
    }
}
