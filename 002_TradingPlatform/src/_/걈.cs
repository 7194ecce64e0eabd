namespace 겅
{
    public static class 걈
    {
    }
}
