/*
 * Holds the event names used for task titles and the names given to title objects.
 */
namespace Fish
{
    public class GameTaskConst 
    {
        public const string EVT_TASK_TITLE_SHOW = "EVT_TASK_TITLE_SHOW";
        public const string EVT_TASK_TITLE_HIDE = "EVT_TASK_TITLE_HIDE";
        public const string EVT_TASK_TITLE_FINISH = "EVT_TASK_TITLE_FINISH";
        public const string EVT_TASK_TITLE_CLOSE = "EVT_TASK_TITLE_CLOSE";
        public const string EVT_TASK_TITLE_OPEND = "EVT_TASK_TITLE_OPEND";
        public const string EVT_TASK_TITLE_ALL_HIDE = "EVT_TASK_TITLE_ALL_HIDE";
        public const string EVT_TASK_TITLE_ALL_RESET = "EVT_TASK_TITLE_ALL_RESET";

        /// <summary>
        /// These title names are compared with GameObject names by GameTaskBaseTitle's close
        /// handler, which also accepts objects whose name contains them.
        /// </summary>
        public const string TITLE_NAME_NEWBIE_TASK = "newbie_task_title";
        public const string TITLE_NAME_NEWBIE_REWARD = "newbie_reward_title";
        public const string TITLE_NAME_GOLD_PIG = "pig_title";
    }
}
