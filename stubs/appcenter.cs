// Stand-in for the maker's data-center contracts DC.ApiData.appcenter, which can't be had: the
// members that the site reads, also the form of the entries in App_Data/datacenter.json.
using System;
using System.Collections.Generic;

namespace DC.ApiData.appcenter
{
    public class NewsPageApi
    {
        public List<WebSite_NewsSimplyInfoAPI> PageList { get; set; }
        public int TotalCount { get; set; }
    }

    public class WebSite_NewsSimplyInfoAPI
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string Title { get; set; }
        public string Keywords { get; set; }
        public string Author { get; set; }
        public int NewsTypeId { get; set; }
        public string Summary { get; set; }
        public DateTime PublishTime { get; set; }
        public string Label { get; set; }
        public int IsTop { get; set; }
        public string HtmlContent { get; set; }
        /// <summary>
        /// The article's image paths, joined by commas
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// A JSON object of custom fields
        /// </summary>
        public string Attr { get; set; }
    }

    public class WebSite_MyTypeAPI
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int NewsTypeId { get; set; }
        /// <summary>
        /// The parent type's id
        /// </summary>
        public int Parent { get; set; }
        /// <summary>
        /// The same value as Parent
        /// </summary>
        public int ParentId
        {
            get { return Parent; }
            set { Parent = value; }
        }
        public string Name { get; set; }
        public string Keywords { get; set; }
        public string Description { get; set; }
    }
}
