// The host's dinosaur levels (filled in by the level work).
namespace Host
{
    public static class DinoLevel
    {
        public static void Build(int level)
        {
        }
    }
}
