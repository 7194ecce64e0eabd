namespace _Generated
{
    /// <summary>
    /// Ids and class names that the page templates define, as the view controllers address them.
    /// </summary>
    public static class __
    {
        public static class _psw
        {
            public const string _eyeText = "_eyeText";
            public const string _eyeWrapper = "_eyeWrapper";
            public const string _recoverLink = "_recoverLink";
            public const string _savePassword = "_savePassword";
            public const string _savePasswordWrapper = "_savePasswordWrapper";
        }
    }

    /// <summary>
    /// Ids of the parts of a numeric field, and the texts it builds its input filter from.
    /// </summary>
    public static class _
    {
        public const string Label = "Label";
        public const string decimals = "decimals";
        public const string dimension = "dimension";
        public const string errorText = "errorText";
        public const string errorWrapper = "errorWrapper";
        public const string externalValueFormat = "externalValueFormat";
        /// <summary>
        /// The start of each entry of the numeric field's filter class (NumericViewController.CreateAllowedSymbols):
        /// the class "[^\d\,^\d\.^\d\-^\d\+]" matches what is not a digit, a separator or a sign, and
        /// the field strips those matches from the text. Its own name made a reversed range and the Regex threw.
        /// </summary>
        public const string Groops = @"^\d\";
    }

    public static class cls
    {
        public const string m_flexTransition_flexEl_flexElHide = "m_flexTransition_flexEl_flexElHide";
    }

    public static class wdg
    {
        public const string _combo = "_combo";
        public const string _valueText = "_valueText";
    }
}
