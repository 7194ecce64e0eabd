namespace ScalperTools
{
    public static class Scalper
    {
    }
}
