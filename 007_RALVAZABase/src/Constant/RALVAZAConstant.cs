/*
 * Shared constants: session keys for cached business metadata, permissions and the current user,
 * paired command names and control IDs for the standard list buttons, and one integer limit. Being
 * const, each value is copied into every assembly that reads it when that assembly is compiled, so
 * changing one here means rebuilding those callers too.
 */
#region Using Directives


#endregion
namespace RALVAZA.Base.Constant
{
    /// <summary>
    /// Constant data 
    /// </summary>
    public class RALVAZAConstant
    {
        /// <summary>
        /// 超级密码(不可修改)
        /// </summary>
        public const string RALVAZA_SUPERKEY = "SUPERKEY_PLACEHOLDER";

        //Session key
        public const string RALVAZA_BIZTYPE = "BizType";
        public const string RALVAZA_BIZVIEW = "BizView";
        public const string RALVAZA_LOOKUP_DATASET = "LookupDataSet";
        public const string RALVAZA_FORM = "Form";
        public const string RALVAZA_PERMISSION = "Permission";
        public const string RALVAZA_BIZVIEW_RELATION = "BizViewRelation";
        public const string RALVAZA_MASTERVIEWMODULECONFIG = "MasterViewModuleConfig";
        public const string RALVAZA_MIXMODULECONFIG = "MixModuleConfig";
        public const string RALVAZA_SUBVIEWMODULECONFIG = "SubViewModuleConfig";
        public const string RALVAZA_STATPRINTMODULECONFIG = "StatPrintModuleConfig";
        public const string RALVAZA_DFORMMODULECONFIG = "DBSFormModuleConfig";
        public const string RALVAZA_BIZNAVIGATION = "BizNavigation";
        /// <summary>
        /// Unlike the other session keys, this string carries the RALVAZA_ prefix inside the value
        /// itself, not only in the constant's name.
        /// </summary>
        public const string RALVAZA_USER = "RALVAZA_USER";

        //Button constant
        public const string RALVAZA_BTN_ADD_COMMANDNAME = "btn_Add";
        /// <summary>
        /// Each button has two strings: the _COMMANDNAME value with an underscore and the _ID value
        /// without one, so code that compares against one form will not match the other.
        /// </summary>
        public const string RALVAZA_BTN_ADD_ID = "btnAdd";
        public const string RALVAZA_BTN_DELETE_COMMANDNAME = "btn_Delete";
        public const string RALVAZA_BTN_DELETE_ID = "btnDelete";
        public const string RALVAZA_BTN_REFRESH_COMMANDNAME = "btn_Refresh";
        public const string RALVAZA_BTN_REFRESH_ID = "btnRefresh";
        public const string RALVAZA_BTN_EXPORT_COMMANDNAME = "btn_Export";
        public const string RALVAZA_BTN_EXPORT_ID = "btnExport";
        public const string RALVAZA_BTN_GO_COMMANDNAME = "btn_Go";
        public const string RALVAZA_BTN_GO_ID = "btnGo";
        public const string RALVAZA_BTN_SEARCH_COMMANDNAME = "btn_Search";
        public const string RALVAZA_BTN_SEARCH_ID = "btnSearch";
        public const string RALVAZA_BTN_SORT_COMMANDNAME = "btn_Sort";
        public const string RALVAZA_BTN_SORT_ID = "btnSort";

        public const int RALVAZA_MAXKEY_NUMBER = 100000;
    }
}
