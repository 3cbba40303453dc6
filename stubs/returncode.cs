// Stand-in for the maker's UtilityLibrary.Api, which can't be had: the result of a data-center call.
namespace UtilityLibrary.Api
{
    public class returncode
    {
        /// <summary>
        /// 0 is success
        /// </summary>
        public int return_code { get; set; }
        public object data { get; set; }
    }
}
