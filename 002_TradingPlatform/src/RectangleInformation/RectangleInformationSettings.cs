namespace RectangleInformation
{
    public class RectangleInformationSettings
    {
    }
}
