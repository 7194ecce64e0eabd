namespace RectangleInformation
{
    public class RectangleInformationElement
    {
    }
}
