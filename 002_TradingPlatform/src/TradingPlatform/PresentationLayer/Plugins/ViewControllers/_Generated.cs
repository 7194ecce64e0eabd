namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Ids and class names that the page templates define, as the view controllers address them.
    /// </summary>
    public static class _Generated
    {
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
}
