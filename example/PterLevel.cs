// The host's pterodactyl levels (filled in by the level work).
namespace Host
{
    public static class PterLevel
    {
        public static void Build(int level)
        {
        }
    }
}
