/*
 * One mapping entry: a form name and control name pair keyed to a word code.
 */
namespace FrmTemp
{
    public class WordLangMappingModel
    {
        public string FormName { get; set; }
        public string ControlName { get; set; }
        public string WordCode { get; set; }
    }
}
