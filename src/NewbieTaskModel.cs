namespace Fish
{
    /// <summary>
    /// The newbie task, made on first use of inst (Handler touches it at start).
    /// </summary>
    public class NewbieTaskModel
    {
        private static NewbieTaskModel _inst;

        public static NewbieTaskModel inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new NewbieTaskModel();
                }
                return _inst;
            }
        }
    }
}
