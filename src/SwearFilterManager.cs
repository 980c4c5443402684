/// <summary>
/// Checks a player name against a short list of swear words, in any case.
/// </summary>
public class SwearFilterManager
{
    private string[] SwearWords =
    {
        "fuck", "shit", "bitch", "cunt", "asshole", "bastard", "whore", "slut",
        "хуй", "пизд", "ебат", "бля", "сука"
    };

    /// <summary>
    /// False when the word contains one of the list, true otherwise.
    /// </summary>
    public bool CheckWord(string word)
    {
        string lower = word.ToLower();
        foreach (string swear in SwearWords)
        {
            if (lower.Contains(swear))
            {
                return false;
            }
        }
        return true;
    }
}
