/// <summary>Lists the cloud region codes for which you can connect.</summary>
public enum CloudRegionCode
{
    /// <summary>Europe, no specific region</summary>
    eu = 0,

    /// <summary>USA, East Coast</summary>
    us = 1,

    /// <summary>Asia, no specific region</summary>
    asia = 2,

    /// <summary>Japan</summary>
    jp = 3,

    /// <summary>Australia</summary>
    au = 5,

    /// <summary>USA, West Coast</summary>
    usw = 6,

    /// <summary>South America, current servers are in Brazil</summary>
    sa = 7,

    /// <summary>Canada, East Coast</summary>
    cae = 8,

    /// <summary>South Korea</summary>
    kr = 9,

    /// <summary>India</summary>
    @in = 10,

    /// <summary>The default region code</summary>
    none = 4
}
