namespace 걤
{
    /// <summary>
    /// Keys and texts of the cluster colouring settings; each value is its own name.
    /// </summary>
    internal static class 걢겡
    {
        public const string 걁 = "걁";
        public const string 걉걧 = "걉걧";
        public const string 걉것 = "걉것";
        public const string 걉겳 = "걉겳";
        public const string 걉겶 = "걉겶";
        public const string 걢걆 = "걢걆";
        public const string 걢걍 = "걢걍";
        public const string 걢걲 = "걢걲";
        public const string 걢걽 = "걢걽";
        public const string 걢겉 = "걢겉";
        public const string 걢겓 = "걢겓";
        public const string 걢겝 = "걢겝";
        public const string 걢겠 = "걢겠";
        public const string 걢겢 = "걢겢";
        public const string 걢겮 = "걢겮";
        public const string 걢겳 = "걢겳";
        public const string 걢겶 = "걢겶";
        public const string 걧 = "걧";
        public const string 걼걄 = "걼걄";
        public const string 걼검 = "걼검";
        public const string 걼겔 = "걼겔";
        public const string 걼겫 = "걼겫";
        public const string 것 = "것";
        public const string 겠 = "겠";
        public const string 겱걇 = "겱걇";
        public const string 겱겛 = "겱겛";
        public const string 겱겝 = "겱겝";
    }
}
