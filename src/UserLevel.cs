/*
 * Provides a shared instance whose level-data handler has an empty body.
 */
namespace Fish
{
    public class UserLevel
    {
        public static UserLevel inst = new UserLevel();

        public void SetLevelData(MsgGameData gameData)
        {
        }
    }
}
