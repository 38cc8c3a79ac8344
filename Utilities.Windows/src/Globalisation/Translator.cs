/*
 * Holds a fixed key and asks Localiser for its text each time Value is read.
 */
namespace Utilities.Windows.Globalisation {
    public class Translator {
        private readonly string m_key;

        public Translator(string key) {
            m_key = key;
        }

        public object Value {
            get {
                return Localiser.GetLocalisedText(m_key);
            }
        }
    }
}
