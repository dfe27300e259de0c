/*
 * Wraps the Mrs logging calls so callers can pass a composite format string with arguments: each
 * level method formats with string.Format and forwards the text to the Mrs call of the same level.
 * An assert helper logs only when its condition is false, and the dump helpers write a header line
 * followed by one debug line per array element.
 */
using System;

namespace quanovel
{
    internal class QuanovelLogger
    {
        //
        //  ログ関係の処理
        //

        //  ログ出力 level個別設定用
        public static void MRSEXT_LOG_EMERG( string format, params object[] args)
        {
            // The format always goes through string.Format, even with no args, so a literal brace
            // in a message must be doubled or string.Format throws FormatException.
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_EMERG( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_ALERT( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_ALERT( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_CRIT( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_CRIT( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_ERR( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_ERR( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_WARNING( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_WARNING( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_NOTICE( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_NOTICE( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_INFO( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_INFO( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_LOG_DEBUG( string format, params object[] args)
        {
            string app_id_str = string.Empty;
            Mrs.MRS_LOG_DEBUG( string.Format(app_id_str+format, args) );
        }
        public static void MRSEXT_OUTPUT_LOG( Mrs.MrsLogLevel level, string format, params object[] args)
        {
            string app_id_str = string.Empty;
            // Takes the level as a value, for callers that choose it at run time instead of
            // calling a fixed-level method.
            Mrs.mrs_output_log( level, string.Format(app_id_str+format, args) );
        }
        public static bool MRSEXT_ASSERT(bool result, string format, params object[] args)
        {
            // Returns result unchanged so the call can sit inside a condition; false logs the
            // message at emergency level, true logs nothing.
            if(result == false){
                string app_id_str = string.Empty;
                Mrs.MRS_LOG_EMERG(string.Format(app_id_str+format, args));
            }
            return result;
        }

        //  上記に加えてログ出力する機能，hexダンプもdumpする方も
        public static void MRSEXT_LOG_DUMP( byte[] bytes, string format, params object[] args)
        {
            //  先頭に付加するapp_id
            string app_id_str = string.Empty;

            //  ダンプ
            Mrs.MRS_LOG_DEBUG(string.Format(app_id_str+format, args));
            // One debug line per byte, asking for a three-digit index, the decimal value and two
            // hex digits; byte 255 at index 5 would read [005] 255 0xFF. The array must not be
            // null, since Length is read.
            for(int i=0;i<bytes.Length;i++){
                Mrs.MRS_LOG_DEBUG("  [{0:000}] {1} 0x{2:X2}", i, bytes[i], bytes[i]);
            }
        }
        public static void MRSEXT_LOG_DUMP( byte[] bytes )
        {
            //  先頭に付加するapp_id
            string app_id_str = string.Empty;

            //  ダンプ
            Mrs.MRS_LOG_DEBUG(app_id_str + String.Format("Dump: Length={0}", bytes.Length));
            // The header gives only the count, e.g. Dump: Length=3 for a three-byte array.
            for(int i=0;i<bytes.Length;i++){
                Mrs.MRS_LOG_DEBUG("  [{0:000}] {1} 0x{2:X2}", i, bytes[i], bytes[i]);
            }
        }

        //  オブジェクト配列のログ出力
        public static void MRSEXT_LOG_DUMP( object[] objects, string format, params object[] args)
        {
            //  先頭に付加するapp_id
            string app_id_str = string.Empty;

            //  ダンプ
            Mrs.MRS_LOG_DEBUG(string.Format(app_id_str+format, args));
            // One line per element with its index and the element itself as the argument.
            for(int i=0;i<objects.Length;i++){
                Mrs.MRS_LOG_DEBUG("  [{0:000}] {1}", i, objects[i]);
            }
        }
        public static void MRSEXT_LOG_DUMP( object[] objects )
        {
            //  先頭に付加するapp_id
            string app_id_str = string.Empty;

            //  ダンプ
            Mrs.MRS_LOG_DEBUG(app_id_str + String.Format("Dump: Length={0}", objects.Length));
            for(int i=0;i<objects.Length;i++){
                Mrs.MRS_LOG_DEBUG("  [{0:000}] {1}", i, objects[i]);
            }
        }
    }
}
