using System;

/// <summary>Flags for cloud regions.</summary>
[Flags]
public enum CloudRegionFlag
{
    /// <summary>Code of the European region.</summary>
    eu = 1 << 0,

    /// <summary>Code of the US East (USA) region.</summary>
    us = 1 << 1,

    /// <summary>Code of the Asian region.</summary>
    asia = 1 << 2,

    /// <summary>Code of the Japanese region.</summary>
    jp = 1 << 3,

    /// <summary>Code of the Australian region.</summary>
    au = 1 << 4,

    /// <summary>Code of the US West (USA) region.</summary>
    usw = 1 << 5,

    /// <summary>Code of the South American region.</summary>
    sa = 1 << 6,

    /// <summary>Code of the Canadian, East Coast region.</summary>
    cae = 1 << 7,

    /// <summary>Code of the Korean region.</summary>
    kr = 1 << 8,

    /// <summary>Code of the Indian region.</summary>
    @in = 1 << 9
}
