/*
 * Event data that carries a text message and an integer message type, both settable after
 * construction.
 */
namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class MsgArg : System.EventArgs
    {
        string _Msg = "";
        int _MsgType = 0;

        /// <summary>
        /// With this constructor MsgType keeps its default of 0.
        /// </summary>
        public MsgArg(string Msg)
        {
            // A null argument replaces the empty default.
            _Msg = Msg;
        }
        public MsgArg(string Msg,int MsgType)
        {
            _Msg = Msg;
            _MsgType = MsgType;
        }

        public string Msg
        {
            get { return _Msg; }
            set { _Msg = value; }
        }

        public int MsgType
        {
            get { return _MsgType; }
            set { _MsgType = value; }
        }

    }
}
