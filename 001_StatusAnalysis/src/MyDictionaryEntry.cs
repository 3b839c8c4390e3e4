/*
 * Holds a mutable value type that pairs an object key and an object value with a boolean flag, all
 * of which can be read and set through properties.
 */
namespace StatusAnalysis
{
    /// <summary>
    /// Because this is a struct, a default instance has a null key, a null value and a false flag,
    /// and setting a property changes only the copy it is called on.
    /// </summary>
    public struct MyDictionaryEntry
    {

        private bool m_ValidFlag;

        public bool Flag
        {
            get { return m_ValidFlag; }
            set { m_ValidFlag = value; }
        }

        private object m_Key;
        public object Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        private object m_Value;
        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public MyDictionaryEntry(object Key_, object Value_, bool flag_)
        {
            m_Key = Key_;
            m_Value = Value_;
            m_ValidFlag = flag_;
        }

    }

}
