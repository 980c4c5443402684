// The host's intro and menu scenes (filled in by the menu work).
namespace Host
{
    public static class MenuScene
    {
        public static void BuildIntro()
        {
        }

        public static void Build()
        {
        }
    }
}
