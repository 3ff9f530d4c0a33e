/*
 * Holds a pending two-button dialog's title, body, callback and data.
 */
namespace SchoolMaster
{
    public class TipClass
    {
        public string title = "";
        public string body = "";
        public itemBtn.ClickEvents backEvent;
        public object nData;
    }
}
