namespace Host
{
    public static class Enemies { public static void Place(int level) { } }
}
