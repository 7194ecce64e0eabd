namespace RectangleInformation
{
    public class RectangleInformationParams
    {
    }
}
