/*
 * Row model of ICON_POSITION, placing one object (ObjID) within a channel and category at a
 * Sequence, together with a LabelIndex. All five values are ints with plain accessors. Unset
 * values read as 0, so a stored 0 cannot be told apart from a value that was never set.
 */
namespace TemplatePlugin.Model
{
    //ICON_POSITION表结果 对应model
    public class IconPosition
    {
        private int _channelid;
        private int _categoryid;
        private int _sequence;
        private int _objid;
        private int _labelindex;

        public int ChannelId
        {
            get { return _channelid; }
            set { _channelid = value; }
        }
        public int CategoryID
        {
            get { return _categoryid; }
            set { _categoryid = value; }
        }
        public int Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }
        public int ObjID
        {
            get { return _objid; }
            set { _objid = value; }
        }
        public int LabelIndex
        {
            get { return _labelindex; }
            set { _labelindex = value; }
        }
    }
}
