namespace BRARIVIA.Rendering.Context
{
    public class PlaceOrderModel
    {
    }
}
