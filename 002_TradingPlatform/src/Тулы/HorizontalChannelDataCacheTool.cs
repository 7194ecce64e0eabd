namespace Тулы
{
    public class HorizontalChannelDataCacheTool
    {
    }
}
