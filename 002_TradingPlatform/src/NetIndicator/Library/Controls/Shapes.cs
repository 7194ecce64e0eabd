namespace NetIndicator.Library.Controls
{
    public class Shapes
    {
    }
}
