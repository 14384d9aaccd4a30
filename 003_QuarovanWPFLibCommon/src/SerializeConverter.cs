using System; 
using System.Text;
using System.Windows.Data; 
using System.Globalization;

namespace Quarovan.WPFLib.Common
{
    /// <summary>
    /// SerializeSupport通過時に、要素をBase64UTF-16にコンバートする
    /// </summary>
    public class SerializeBase64Converter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// ConvertBack
        /// ソースからターゲットに変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing direction: string to UTF-16 little-endian bytes, then Base64. Example: "A"
            // gives bytes 41 00 and then "QQA=". A null or non-string value gives "".
            var encoding = Encoding.GetEncoding("utf-16");
            var str = value as string;
            string base64str = "";
            if (str != null)
            {
                base64str = System.Convert.ToBase64String(encoding.GetBytes(str));
            }
            return base64str;
        }

        /// <summary>
        /// Convert
        /// ターゲットからソースに変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reading direction reverses ConvertBack. Input that is not valid Base64 throws
            // FormatException, and a non-string value gives "".
            var base64str = value as string;
            var encoding = Encoding.GetEncoding("utf-16");
            string str = "";
            if (base64str != null)
            {
                str = encoding.GetString(System.Convert.FromBase64String(base64str));
            }
            return str;
        }
    }

    /// <summary>
    /// SerializeBase64Converter + 自由にコンバートできます。
    /// このクラスのConvertBack, Convertは逆になってるので注意
    /// (通常XAMLの出力時にConvert、読み込み時にConvertBackが使われるから)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Base64Wrapper<T> : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// This is null when T does not implement IValueConverter; values then pass straight
        /// through to Base64.
        /// </summary>
        private IValueConverter _myconverter;
        private SerializeBase64Converter _base64converter;

        public Base64Wrapper()
        {
            // T needs a public parameterless constructor, or Activator throws
            // MissingMethodException.
            _myconverter = Activator.CreateInstance<T>() as IValueConverter;
            _base64converter = new SerializeBase64Converter();
        }

        /// <summary>
        /// ConvertBack
        /// ソースからターゲットに変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object o = null;

            if (_myconverter == null)
            {
                o = value;
            }
            else
            {
                // On save, the custom converter runs first and Base64 runs second. Its result must
                // be a string, otherwise the Base64 step produces "".
                o = _myconverter.ConvertBack(value, targetType, parameter, culture);
            }
            return _base64converter.ConvertBack(o, typeof(string), null, culture);
        }

        /// <summary>
        /// Convert
        /// ターゲットからソースに変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On load, the order is reversed: Base64 is decoded first, then the decoded string
            // goes to the custom converter.
            var o = _base64converter.Convert(value, typeof(string), null, culture); 

            if( _myconverter != null) {
                o = _myconverter.Convert(o, targetType, parameter, culture);
            }
            return o;
        }
    }

    /// <summary>
    /// Identity converter: values pass unchanged in both directions.
    /// </summary>
    public class StringConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// ConvertBack
        /// ソースからターゲットに変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Convert
        /// ターゲットからソースに変換
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }    
    }
}
