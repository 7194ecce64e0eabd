namespace 걼
{
    public static class 걼걍
    {
    }
}
