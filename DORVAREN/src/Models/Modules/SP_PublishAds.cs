using System;
using System.Collections.Generic;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// An ad as the server sends and takes it, with the paging and filter fields of a query and the
    /// chat partner fields that open a conversation.
    /// </summary>
    public class SP_PublishAds
    {
        public int Id { get; set; }
        public string TransCode { get; set; }
        public string FK_User { get; set; }
        public string UserName { get; set; }
        public string AdsTitle { get; set; }
        public string AdsDescription { get; set; }
        public double Price { get; set; }
        public string CurrencyCode { get; set; }
        public int FK_Category { get; set; }
        public string Location { get; set; }
        public string AdMasterType { get; set; }
        public DateTime PublishedOn { get; set; }
        public string AdsThumbnailSrc { get; set; }
        public List<string> AdsImagesSrc { get; set; }
        public List<byte[]> AdsImages { get; set; }
        public List<byte[]> AdsImagesThumb { get; set; }
        public string Viewprice { get; set; }

        // Paging and filters
        public int RowFrom { get; set; }
        public int RowTo { get; set; }
        public int TotalAdsCount { get; set; }
        public string SearchText { get; set; }
        public double PriceMin { get; set; }
        public double PriceMax { get; set; }

        // Users, photos and tokens
        public string NotifToken { get; set; }
        public string UserThumbnailSrc { get; set; }
        public List<string> UserList { get; set; }
        public byte[] UserThumbnail { get; set; }

        // Chat
        public bool IsChatMassterView { get; set; }
        public string IAMUserId { get; set; }
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
    }
}
