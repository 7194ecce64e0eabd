namespace 걼
{
    /// <summary>
    /// Label style of the Elliott wave billets: each style has its own table of the six point
    /// labels (numbers or letters, upper or lower case, plain or bracketed). The values are the
    /// selector values of the style setting, 0 to 5.
    /// </summary>
    internal enum 걼걬
    {
        겺걗 = 0,
        겺겭 = 1,
        겺갽 = 2,
        겺겎 = 3,
        겺겁 = 4,
        겺겏 = 5
    }
}
