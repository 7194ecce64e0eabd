/*
 * Drives a progress bar from a fraction between 0 and 1. Each assignment sets the bar's width
 * style and the status text as a whole percentage, and switches the status colour class at the
 * halfway point. A flag records which class is applied, so classes are swapped only when the value
 * crosses 0.5.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public sealed class ProgressBarViewController : ViewController
    {
        private const string COLOR_BLUE = "right";
        private const string COLOR_VIOLET = "left";

        protected override string MainElementId => progressBarElementId;

        private readonly string progressStatusElementId;
        private readonly string progressBarElementId;
        private float progressProrcent;
        /// <summary>
        /// True while the "right" class is on the status element, false while "left" is.
        /// </summary>
        private bool progressColorFlag;

        public float ProgressPrecent
        {
            get => progressProrcent;
            set
            {
                progressProrcent = value;

                // Example: going from 0.3 to 0.7 swaps "left" for "right" once; a later set to 0.8
                // finds the flag already true and touches no classes.
                if (progressProrcent < 0.50f)
                {
                    if (progressColorFlag)
                    {
                        base.BindedObject.UpdateHtml(progressStatusElementId, HtmlAction.RemoveClass, COLOR_BLUE);
                        base.BindedObject.UpdateHtml(progressStatusElementId, HtmlAction.AddClass, COLOR_VIOLET);
                        progressColorFlag = false;
                    }
                }
                else
                {
                    if (!progressColorFlag)
                    {
                        base.BindedObject.UpdateHtml(progressStatusElementId, HtmlAction.RemoveClass, COLOR_VIOLET);
                        base.BindedObject.UpdateHtml(progressStatusElementId, HtmlAction.AddClass, COLOR_BLUE);
                        progressColorFlag = true;
                    }
                }

                // The width is formatted with the en-us culture so the CSS value has a fixed form,
                // for example 0.42 gives 42 percent. The visible text uses the default UI culture
                // instead; when that culture is null, the current culture is used.
                base.BindedObject.UpdateHtml(progressBarElementId, HtmlAction.SetAttributeStyle, "width: " + progressProrcent.ToString("p0", System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag("en-us")) + ";");
                base.BindedObject.UpdateHtml(progressStatusElementId, HtmlAction.SetInnerHtml, progressProrcent.ToString("p0", System.Globalization.CultureInfo.DefaultThreadCurrentUICulture) ?? string.Empty);
            }
        }

        public ProgressBarViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
            progressStatusElementId = ElementId + "-status";
            progressBarElementId = ElementId + "-bar";
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Setting the flag first makes the 0 assignment below take the swap branch, so the
            // status always starts with the "left" class whatever its markup held.
            progressColorFlag = true;
            ProgressPrecent = 0f;
        }
    }
}
