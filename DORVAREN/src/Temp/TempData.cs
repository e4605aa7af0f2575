/*
 * Keeps process-wide static state that the app's Xamarin.Forms pages share: references to UI
 * elements, navigation handles, user identifiers, flags, media base addresses and raw image bytes.
 * The two media base addresses are worked out once, when the class is first initialized, from an
 * environment setting or a fixed fallback. Captured images follow a staging protocol: a caller
 * puts the full image and its thumbnail into ProfileImageArray and ProfileImageArrayThumb, then
 * calls AddToList with a slot index, which moves both references into a lazily built list of
 * CamModel slots and clears the staging fields. BindLocData builds a new country and currency list
 * on every call and turns each currency code into a display label before returning it.
 */
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Views;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DORVAREN.Temp
{
    /// <summary>
    /// Every member is static, so any value written here is seen by every page that reads it and
    /// lasts for the rest of the process. No instance state exists, and creating an instance would
    /// give no separate copy of any field. Because the values are never persisted, a restart of the
    /// app brings every field back to its initializer: false, zero, null, "NA" or the computed
    /// media addresses.
    /// </summary>
    public class TempData
    {
        /// <summary>
        /// Profile Image binding
        /// </summary>
        public static Image _ProfileImage,_ProfileImageDrawer;
        /// <summary>
        /// A static reference to a button. The button stays reachable for as long as this field
        /// points at it, even after its page has been popped. Any page that reads it works on the
        /// same control instance that was last assigned, not on a control of its own.
        /// </summary>
        public static Button btnNext;

        /// <summary>
        /// Both values are computed once by the static initializer, so changing the DORVAREN_MEDIA
        /// setting after the class has loaded has no effect on them. When Media returns null, the
        /// ?? operator falls back to the fixed address, so neither field is ever null after
        /// initialization. Both take the same root and differ only in the folder that is appended,
        /// so moving the media host means changing one setting rather than two strings.
        /// </summary>
        public static string 
            ApiContent = Media("Content/img/Uploads/") ?? "http://media.example/Content/img/Uploads/",
            ApiUserProfileContent= Media("Content/img/UserPhoto/") ?? "http://media.example/Content/img/UserPhoto/";

        /// <summary>
        /// The folder's address on the media host that the DORVAREN_MEDIA setting names (its root,
        /// ending with a slash), or null when the setting is not made.
        /// </summary>
        static string Media(string folder)
        {
            // Environment.GetEnvironmentVariable returns null when the variable is not defined.
            // That null is the only case that selects the fallback in the field initializers.
            string root = System.Environment.GetEnvironmentVariable("DORVAREN_MEDIA");
            // The folder is joined by plain concatenation and no separator is added. A root that
            // already ends in a slash, written R/, gives R/Content/img/Uploads/ for the first
            // field. A root without the trailing slash would run straight into "Content", so the
            // slash has to come from the setting itself.
            return root == null ? null : root + folder;
        }
        /// <summary>
        /// A static flag that starts as false. Any page can set or read it, and this class never
        /// changes it after initialization.
        /// </summary>
        public static bool HasPost = false;
        /// <summary>
        /// A static counter that starts at zero. It is unrelated to the slot count of lorrimexCam,
        /// which AddToList fixes separately, so changing one does not adjust the other.
        /// </summary>
        public static int CamCount = 0;
        /// <summary>
        /// Starts at zero and is never written by this class. Whoever uses it as an index into
        /// lorrimexCam must keep it inside the slot range that AddToList creates.
        /// </summary>
        public static int CamReIndex = 0;
        /// <summary>
        /// A static flag that starts as false and keeps whatever value was last written from
        /// anywhere in the app.
        /// </summary>
        public static bool CheckSet = false;
        /// <summary>
        /// These are static staging buffers. AddToList reads ProfileImageArray and
        /// ProfileImageArrayThumb and then sets both to null, so a caller must fill them again
        /// before each call. UserDisplayProfileImageArray and ProfileImageArrayTmp are not touched
        /// by AddToList and keep their contents until something else overwrites them.
        /// </summary>
        public static byte[] UserDisplayProfileImageArray, ProfileImageArray, ProfileImageArrayThumb, ProfileImageArrayTmp;
        /// <summary>
        /// The elements are CamModel instances that are created once and then reused. AddToList
        /// only overwrites their CamArr and CamArrThumb properties, so any other property of a slot
        /// keeps its earlier value across calls.
        /// </summary>
        public static List<CamModel> lorrimexCam;
        /// <summary>
        /// The index defaults to 0. It must fall inside the list's range, because List&lt;T&gt;
        /// indexing throws ArgumentOutOfRangeException for a negative index or one past the last
        /// slot, and it throws before any staging field has been cleared. Calling again with the
        /// same index replaces that slot's images.
        /// </summary>
        public static void AddToList(int ind = 0)
        {
            // The list is created lazily, so lorrimexCam stays null until the first call to AddToList.
            // Code that reads lorrimexCam directly must check for null. Once built, the list is kept
            // for the rest of the process, because nothing in this class resets it.
            if (lorrimexCam == null)
            {
                // Building the list only inside the null check means the slots, once built, are
                // never replaced. Images stored by earlier calls therefore survive later calls
                // that use other indices.
                lorrimexCam = new List<CamModel>();
                // The bound is inclusive, which gives fifteen slots, 0 through 14. Changing the
                // slot count means changing this bound and every caller that picks an index. A
                // list built in an earlier call is not rebuilt, so a new bound only applies when
                // lorrimexCam is null.
                for (int i = 0; i <= 14; i++)
                {
                    // Each slot gets its own new CamModel instance. Writing to one index therefore
                    // never changes another, which would not be true if a single instance were
                    // added fifteen times.
                    lorrimexCam.Add(new CamModel());
                }
            }

            // Only the array reference is assigned, because C# arrays are reference types. The
            // slot and the staging field briefly point at the same byte array, and later changes
            // to that array's bytes through either reference are visible through the other.
            lorrimexCam[ind].CamArr = ProfileImageArray;
            lorrimexCam[ind].CamArrThumb = ProfileImageArrayThumb;
            // Clearing the staging fields after storing them keeps a later call from saving the
            // same image again. It also marks them as consumed. For example, calling AddToList(3)
            // twice in a row without setting new arrays in between first stores the images in slot
            // 3 and then overwrites slot 3 with null for both properties.
            ProfileImageArray = null;
            // The thumbnail staging field is cleared along with the full image. This keeps the
            // pair in step, so a later call never pairs a new image with an old thumbnail or the
            // other way round.
            ProfileImageArrayThumb = null;
        }
        /// <summary>
        /// A static flag that starts as false. It is shared by every page, so a value set by one
        /// page stays visible after navigating elsewhere until something resets it.
        /// </summary>
        public static bool IsPostView = false;
        /// <summary>
        /// Starts as false. This class never changes it, so it stays false until other code assigns
        /// true.
        /// </summary>
        public static bool IsLoaded = false;

        /// <summary>
        /// A static flag that starts as false. The spelling of the name is the one callers must
        /// use.
        /// </summary>
        public static bool IsUserPrefrences = false;

        /// <summary>
        /// Navigation
        /// </summary>
        public static INavigation GlobalNavigation;
        /// <summary>
        /// This property has its own backing store and is separate from GlobalNavigation. Setting
        /// one does not set the other, so code must read the same member that was assigned. Both
        /// start as null until some page assigns a navigation object.
        /// </summary>
        public static INavigation navigation { get; set; }
        /// <summary>
        /// A static reference to an AddPost page instance, and null until it is assigned. While it
        /// is held here the page object stays reachable even after it leaves the navigation stack.
        /// </summary>
        public static AddPost PostPage { get; set; }
        /// <summary>
        /// FK_User and MasterNotificationToken start as the text "NA" rather than null, so string
        /// operations on them do not throw before they are set. Code that needs to know whether a
        /// real value has arrived must compare against "NA". ChatCurrentUser starts as an empty
        /// string instead.
        /// </summary>
        public static string FK_User = "NA", MasterNotificationToken="NA",ChatCurrentUser="";
        //Loc 
        public static List<Currency> BindLocData()
        {
            // The list is built fresh inside the method on every call. Callers can sort, filter or
            // edit the result without affecting later calls, at the cost of allocating every
            // record each time. All entries use "Left" for CurrencySymbolPlacement. Several
            // countries share a currency code, for example every euro country uses EUR, so the raw
            // code does not identify an entry.
            List<Currency> _countryCurrencies = new List<Currency>() {
        new Currency(){CountryName= "Afghanistan", CountryCode= "AF", CurrencyName= "Afghani", CurrencyCode= "AFN",CurrencySymbol= "AFN", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Albania", CountryCode= "AL", CurrencyName= "Lek", CurrencyCode= "ALL", CurrencySymbol= "L", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Algeria", CountryCode= "DZ", CurrencyName= "Dinar", CurrencyCode= "DZD",CurrencySymbol= "DZD", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Andorra", CountryCode= "AD", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Angola", CountryCode= "AO", CurrencyName= "Kwanza", CurrencyCode= "AOA", CurrencySymbol= "Kz", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Argentina", CountryCode= "AR", CurrencyName= "Peso", CurrencyCode= "ARS", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Armenia", CountryCode= "AM", CurrencyName= "Dram", CurrencyCode= "AMD",CurrencySymbol= "AMD", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Australia", CountryCode= "AU", CurrencyName= "Dollar", CurrencyCode= "AUD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Austria", CountryCode= "AT", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Azerbaijan", CountryCode= "AZ", CurrencyName= "Manat", CurrencyCode= "AZN", CurrencySymbol= "₼", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bahamas", CountryCode= "BS", CurrencyName= "Dollar", CurrencyCode= "BSD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bahrain", CountryCode= "BH", CurrencyName= "Dinar", CurrencyCode= "BHD",CurrencySymbol= "BHD", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bangladesh", CountryCode= "BD", CurrencyName= "Taka", CurrencyCode= "BDT", CurrencySymbol= "৳", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Barbados", CountryCode= "BB", CurrencyName= "Dollar", CurrencyCode= "BBD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Belarus", CountryCode= "BY", CurrencyName= "Ruble", CurrencyCode= "BYN", CurrencySymbol= "Br", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Belgium", CountryCode= "BE", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Belize", CountryCode= "BZ", CurrencyName= "Dollar", CurrencyCode= "BZD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Benin", CountryCode= "BJ", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bhutan", CountryCode= "BT", CurrencyName= "Ngultrum", CurrencyCode= "BTN", CurrencySymbol= "Nu.", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bolivia", CountryCode= "BO", CurrencyName= "Boliviano", CurrencyCode= "BOB", CurrencySymbol= "Bs", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bosnia and Herzegovina", CountryCode= "BA", CurrencyName= "Mark", CurrencyCode= "BAM", CurrencySymbol= "KM", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Botswana", CountryCode= "BW", CurrencyName= "Pula", CurrencyCode= "BWP", CurrencySymbol= "P", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Brazil", CountryCode= "BR", CurrencyName= "Real", CurrencyCode= "BRL", CurrencySymbol= "R$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Brunei", CountryCode= "BN", CurrencyName= "Dollar", CurrencyCode= "BND", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Bulgaria", CountryCode= "BG", CurrencyName= "Lev", CurrencyCode= "BGN", CurrencySymbol= "лв", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Burkina Faso", CountryCode= "BF", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Burundi", CountryCode= "BI", CurrencyName= "Franc", CurrencyCode= "BIF", CurrencySymbol= "Fr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Cabo Verde", CountryCode= "CV", CurrencyName= "Escudo", CurrencyCode= "CVE", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Cambodia", CountryCode= "KH", CurrencyName= "Riel", CurrencyCode= "KHR", CurrencySymbol= "៛", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Cameroon", CountryCode= "CM", CurrencyName= "CFA Franc", CurrencyCode= "XAF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Canada", CountryCode= "CA", CurrencyName= "Dollar", CurrencyCode= "CAD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Central African Republic", CountryCode= "CF", CurrencyName= "CFA Franc", CurrencyCode= "XAF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Chad", CountryCode= "TD", CurrencyName= "CFA Franc", CurrencyCode= "XAF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Chile", CountryCode= "CL", CurrencyName= "Peso", CurrencyCode= "CLP", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "China", CountryCode= "CN", CurrencyName= "Yuan", CurrencyCode= "CNY", CurrencySymbol= "¥", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Colombia", CountryCode= "CO", CurrencyName= "Peso", CurrencyCode= "COP", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Comoros", CountryCode= "KM", CurrencyName= "Franc", CurrencyCode= "KMF",CurrencySymbol= "Fr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Congo", CountryCode= "CG", CurrencyName= "CFA Franc", CurrencyCode= "XAF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Congo, Democratic Republic of the", CountryCode= "CD", CurrencyName= "Congolese Franc", CurrencyCode= "CDF", CurrencySymbol= "Fr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Costa Rica", CountryCode= "CR", CurrencyName= "Colon", CurrencyCode= "CRC", CurrencySymbol= "₡", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Croatia", CountryCode= "HR", CurrencyName= "Kuna", CurrencyCode= "HRK", CurrencySymbol= "kn", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Cuba", CountryCode= "CU", CurrencyName= "Peso", CurrencyCode= "CUP", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Cyprus", CountryCode= "CY", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Czech Republic", CountryCode= "CZ", CurrencyName= "Koruna", CurrencyCode= "CZK", CurrencySymbol= "Kč", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Denmark", CountryCode= "DK", CurrencyName= "Krone", CurrencyCode= "DKK", CurrencySymbol= "kr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Djibouti", CountryCode= "DJ", CurrencyName= "Franc", CurrencyCode= "DJF",CurrencySymbol= "Fr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Dominica", CountryCode= "DM", CurrencyName= "Dollar", CurrencyCode= "XCD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Dominican Republic", CountryCode= "DO", CurrencyName= "Peso", CurrencyCode= "DOP", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Ecuador", CountryCode= "EC", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Egypt", CountryCode= "EG", CurrencyName= "Pound", CurrencyCode= "EGP", CurrencySymbol= "ج.م", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "El Salvador", CountryCode= "SV", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Equatorial Guinea", CountryCode= "GQ", CurrencyName= "CFA Franc", CurrencyCode= "XAF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Eritrea", CountryCode= "ER", CurrencyName= "Nakfa", CurrencyCode= "ERN", CurrencySymbol= "Nkf", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Estonia", CountryCode= "EE", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Eswatini", CountryCode= "SZ", CurrencyName= "Lilangeni", CurrencyCode= "SZL", CurrencySymbol= "E", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Ethiopia", CountryCode= "ET", CurrencyName= "Birr", CurrencyCode= "ETB", CurrencySymbol= "Br", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Fiji", CountryCode= "FJ", CurrencyName= "Dollar", CurrencyCode= "FJD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Finland", CountryCode= "FI", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "France", CountryCode= "FR", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Gabon", CountryCode= "GA", CurrencyName= "CFA Franc", CurrencyCode= "XAF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Gambia", CountryCode= "GM", CurrencyName= "Dalasi", CurrencyCode= "GMD", CurrencySymbol= "D", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Georgia", CountryCode= "GE", CurrencyName= "Lari", CurrencyCode= "GEL", CurrencySymbol= "₾", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Germany", CountryCode= "DE", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Ghana", CountryCode= "GH", CurrencyName= "Cedi", CurrencyCode= "GHS", CurrencySymbol= "₵", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Greece", CountryCode= "GR", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Grenada", CountryCode= "GD", CurrencyName= "Dollar", CurrencyCode= "XCD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Guatemala", CountryCode= "GT", CurrencyName= "Quetzal", CurrencyCode= "GTQ", CurrencySymbol= "Q", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Guinea", CountryCode= "GN", CurrencyName= "Franc", CurrencyCode= "GNF", CurrencySymbol= "Fr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Guinea-Bissau", CountryCode= "GW", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Guyana", CountryCode= "GY", CurrencyName= "Dollar", CurrencyCode= "GYD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Haiti", CountryCode= "HT", CurrencyName= "Gourde", CurrencyCode= "HTG", CurrencySymbol= "G", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Honduras", CountryCode= "HN", CurrencyName= "Lempira", CurrencyCode= "HNL", CurrencySymbol= "L", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Hungary", CountryCode= "HU", CurrencyName= "Forint", CurrencyCode= "HUF", CurrencySymbol= "Ft", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Iceland", CountryCode= "IS", CurrencyName= "Krona", CurrencyCode= "ISK", CurrencySymbol= "kr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "India", CountryCode= "IN", CurrencyName= "Rupee", CurrencyCode= "INR", CurrencySymbol= "₹", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Indonesia", CountryCode= "ID", CurrencyName= "Rupiah", CurrencyCode= "IDR", CurrencySymbol= "Rp", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Iran", CountryCode= "IR", CurrencyName= "Rial", CurrencyCode= "IRR", CurrencySymbol= "ریال", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Iraq", CountryCode= "IQ", CurrencyName= "Dinar", CurrencyCode= "IQD", CurrencySymbol= "ع.د", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Ireland", CountryCode= "IE", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Israel", CountryCode= "IL", CurrencyName= "New Israeli Shekel", CurrencyCode= "ILS", CurrencySymbol= "₪", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Italy", CountryCode= "IT", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Jamaica", CountryCode= "JM", CurrencyName= "Dollar", CurrencyCode= "JMD", CurrencySymbol= "J$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Japan", CountryCode= "JP", CurrencyName= "Yen", CurrencyCode= "JPY", CurrencySymbol= "¥", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Jordan", CountryCode= "JO", CurrencyName= "Dinar", CurrencyCode= "JOD", CurrencySymbol= "د.أ", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Kazakhstan", CountryCode= "KZ", CurrencyName= "Tenge", CurrencyCode= "KZT", CurrencySymbol= "₸", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Kenya", CountryCode= "KE", CurrencyName= "Shilling", CurrencyCode= "KES", CurrencySymbol= "Ksh", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Kiribati", CountryCode= "KI", CurrencyName= "Dollar", CurrencyCode= "AUD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Kuwait", CountryCode= "KW", CurrencyName= "Dinar", CurrencyCode= "KWD", CurrencySymbol= "د.ك", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Kyrgyzstan", CountryCode= "KG", CurrencyName= "Som", CurrencyCode= "KGS", CurrencySymbol= "с", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Laos", CountryCode= "LA", CurrencyName= "Kip", CurrencyCode= "LAK", CurrencySymbol= "₭", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Latvia", CountryCode= "LV", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Lebanon", CountryCode= "LB", CurrencyName= "Pound", CurrencyCode= "LBP", CurrencySymbol= "ل.ل", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Lesotho", CountryCode= "LS", CurrencyName= "Loti", CurrencyCode= "LSL", CurrencySymbol= "L", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Liberia", CountryCode= "LR", CurrencyName= "Dollar", CurrencyCode= "LRD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Libya", CountryCode= "LY", CurrencyName= "Dinar", CurrencyCode= "LYD", CurrencySymbol= "ل.د", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Liechtenstein", CountryCode= "LI", CurrencyName= "Swiss Franc", CurrencyCode= "CHF", CurrencySymbol= "CHF", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Lithuania", CountryCode= "LT", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Luxembourg", CountryCode= "LU", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Madagascar", CountryCode= "MG", CurrencyName= "Ariary", CurrencyCode= "MGA", CurrencySymbol= "Ar", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Malawi", CountryCode= "MW", CurrencyName= "Kwacha", CurrencyCode= "MWK", CurrencySymbol= "K", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Malaysia", CountryCode= "MY", CurrencyName= "Ringgit", CurrencyCode= "MYR", CurrencySymbol= "RM", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Maldives", CountryCode= "MV", CurrencyName= "Rufiyaa", CurrencyCode= "MVR", CurrencySymbol= "Rf", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Mali", CountryCode= "ML", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Malta", CountryCode= "MT", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Marshall Islands", CountryCode= "MH", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Mauritania", CountryCode= "MR", CurrencyName= "Ouguiya", CurrencyCode= "MRU", CurrencySymbol= "UM", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Mauritius", CountryCode= "MU", CurrencyName= "Rupee", CurrencyCode= "MUR", CurrencySymbol= "₨", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Mexico", CountryCode= "MX", CurrencyName= "Peso", CurrencyCode= "MXN", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Micronesia", CountryCode= "FM", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Moldova", CountryCode= "MD", CurrencyName= "Leu", CurrencyCode= "MDL", CurrencySymbol= "L", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Monaco", CountryCode= "MC", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Mongolia", CountryCode= "MN", CurrencyName= "Tugrik", CurrencyCode= "MNT", CurrencySymbol= "₮", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Montenegro", CountryCode= "ME", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Morocco", CountryCode= "MA", CurrencyName= "Dirham", CurrencyCode= "MAD", CurrencySymbol= "د.م.", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Mozambique", CountryCode= "MZ", CurrencyName= "Metical", CurrencyCode= "MZN", CurrencySymbol= "MT", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Myanmar", CountryCode= "MM", CurrencyName= "Kyat", CurrencyCode= "MMK", CurrencySymbol= "K", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Namibia", CountryCode= "NA", CurrencyName= "Dollar", CurrencyCode= "NAD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Nauru", CountryCode= "NR", CurrencyName= "Dollar", CurrencyCode= "AUD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Nepal", CountryCode= "NP", CurrencyName= "Rupee", CurrencyCode= "NPR", CurrencySymbol= "Rs", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Netherlands", CountryCode= "NL", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "New Zealand", CountryCode= "NZ", CurrencyName= "Dollar", CurrencyCode= "NZD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Nicaragua", CountryCode= "NI", CurrencyName= "Córdoba", CurrencyCode= "NIO", CurrencySymbol= "C$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Niger", CountryCode= "NE", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Nigeria", CountryCode= "NG", CurrencyName= "Naira", CurrencyCode= "NGN", CurrencySymbol= "₦", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "North Macedonia", CountryCode= "MK", CurrencyName= "Denar", CurrencyCode= "MKD", CurrencySymbol= "ден", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Norway", CountryCode= "NO", CurrencyName= "Krone", CurrencyCode= "NOK", CurrencySymbol= "kr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Oman", CountryCode= "OM", CurrencyName= "Rial", CurrencyCode= "OMR", CurrencySymbol= "ر.ع.", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Pakistan", CountryCode= "PK", CurrencyName= "Rupee", CurrencyCode= "PKR", CurrencySymbol= "₨", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Palau", CountryCode= "PW", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Palestine", CountryCode= "PS", CurrencyName= "New Israeli Shekel", CurrencyCode= "ILS", CurrencySymbol= "₪", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Panama", CountryCode= "PA", CurrencyName= "Balboa", CurrencyCode= "PAB", CurrencySymbol= "B/. ", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Papua New Guinea", CountryCode= "PG", CurrencyName= "Kina", CurrencyCode= "PGK", CurrencySymbol= "K", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Paraguay", CountryCode= "PY", CurrencyName= "Guarani", CurrencyCode= "PYG", CurrencySymbol= "₲", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Peru", CountryCode= "PE", CurrencyName= "Sol", CurrencyCode= "PEN", CurrencySymbol= "S/.", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Philippines", CountryCode= "PH", CurrencyName= "Peso", CurrencyCode= "PHP", CurrencySymbol= "₱", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Poland", CountryCode= "PL", CurrencyName= "Zloty", CurrencyCode= "PLN", CurrencySymbol= "zł", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Portugal", CountryCode= "PT", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Qatar", CountryCode= "QA", CurrencyName= "Riyal", CurrencyCode= "QAR", CurrencySymbol= "ر.ق", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Romania", CountryCode= "RO", CurrencyName= "Leu", CurrencyCode= "RON", CurrencySymbol= "lei", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Russia", CountryCode= "RU", CurrencyName= "Ruble", CurrencyCode= "RUB", CurrencySymbol= "₽", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Rwanda", CountryCode= "RW", CurrencyName= "Franc", CurrencyCode= "RWF", CurrencySymbol= "Fr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Saint Kitts and Nevis", CountryCode= "KN", CurrencyName= "Dollar", CurrencyCode= "XCD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Saint Lucia", CountryCode= "LC", CurrencyName= "Dollar", CurrencyCode= "XCD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Saint Vincent and the Grenadines", CountryCode= "VC", CurrencyName= "Dollar", CurrencyCode= "XCD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Samoa", CountryCode= "WS", CurrencyName= "Tala", CurrencyCode= "WST", CurrencySymbol= "T", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "San Marino", CountryCode= "SM", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Sao Tome and Principe", CountryCode= "ST", CurrencyName= "Dobra", CurrencyCode= "STN", CurrencySymbol= "Db", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Saudi Arabia", CountryCode= "SA", CurrencyName= "Riyal", CurrencyCode= "SAR", CurrencySymbol= "ر.س", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Senegal", CountryCode= "SN", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Serbia", CountryCode= "RS", CurrencyName= "Dinar", CurrencyCode= "RSD", CurrencySymbol= "дин", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Seychelles", CountryCode= "SC", CurrencyName= "Rupee", CurrencyCode= "SCR", CurrencySymbol= "₨", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Sierra Leone", CountryCode= "SL", CurrencyName= "Leone", CurrencyCode= "SLL", CurrencySymbol= "Le", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Singapore", CountryCode= "SG", CurrencyName= "Dollar", CurrencyCode= "SGD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Slovakia", CountryCode= "SK", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Slovenia", CountryCode= "SI", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Solomon Islands", CountryCode= "SB", CurrencyName= "Dollar", CurrencyCode= "SBD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Somalia", CountryCode= "SO", CurrencyName= "Shilling", CurrencyCode= "SOS", CurrencySymbol= "S", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "South Africa", CountryCode= "ZA", CurrencyName= "Rand", CurrencyCode= "ZAR", CurrencySymbol= "R", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "South Korea", CountryCode= "KR", CurrencyName= "Won", CurrencyCode= "KRW", CurrencySymbol= "₩", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "South Sudan", CountryCode= "SS", CurrencyName= "Pound", CurrencyCode= "SSP", CurrencySymbol= "£", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Spain", CountryCode= "ES", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Sri Lanka", CountryCode= "LK", CurrencyName= "Rupee", CurrencyCode= "LKR", CurrencySymbol= "Rs", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Sudan", CountryCode= "SD", CurrencyName= "Pound", CurrencyCode= "SDG", CurrencySymbol= "£", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Suriname", CountryCode= "SR", CurrencyName= "Dollar", CurrencyCode= "SRD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Sweden", CountryCode= "SE", CurrencyName= "Krona", CurrencyCode= "SEK", CurrencySymbol= "kr", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Switzerland", CountryCode= "CH", CurrencyName= "Swiss Franc", CurrencyCode= "CHF", CurrencySymbol= "CHF", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Syria", CountryCode= "SY", CurrencyName= "Pound", CurrencyCode= "SYP", CurrencySymbol= "ل.س", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Taiwan", CountryCode= "TW", CurrencyName= "New Taiwan Dollar", CurrencyCode= "TWD", CurrencySymbol= "NT$ ", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Tajikistan", CountryCode= "TJ", CurrencyName= "Somoni", CurrencyCode= "TJS", CurrencySymbol= "SM", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Tanzania", CountryCode= "TZ", CurrencyName= "Shilling", CurrencyCode= "TZS", CurrencySymbol= "TSh", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Thailand", CountryCode= "TH", CurrencyName= "Baht", CurrencyCode= "THB", CurrencySymbol= "฿", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Togo", CountryCode= "TG", CurrencyName= "CFA Franc", CurrencyCode= "XOF",CurrencySymbol= "CFA", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Tonga", CountryCode= "TO", CurrencyName= "Paʻanga", CurrencyCode= "TOP", CurrencySymbol= "T$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Trinidad and Tobago", CountryCode= "TT", CurrencyName= "Dollar", CurrencyCode= "TTD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Tunisia", CountryCode= "TN", CurrencyName= "Dinar", CurrencyCode= "TND", CurrencySymbol= "د.ت", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Turkey", CountryCode= "TR", CurrencyName= "Lira", CurrencyCode= "TRY", CurrencySymbol= "₺", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Turkmenistan", CountryCode= "TM", CurrencyName= "Manat", CurrencyCode= "TMT", CurrencySymbol= "T", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Tuvalu", CountryCode= "TV", CurrencyName= "Dollar", CurrencyCode= "AUD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Uganda", CountryCode= "UG", CurrencyName= "Shilling", CurrencyCode= "UGX", CurrencySymbol= "USh", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Ukraine", CountryCode= "UA", CurrencyName= "Hryvnia", CurrencyCode= "UAH", CurrencySymbol= "₴", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "United Arab Emirates", CountryCode= "AE", CurrencyName= "Dirham", CurrencyCode= "AED", CurrencySymbol= "AED", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "United Kingdom", CountryCode= "GB", CurrencyName= "Pound Sterling", CurrencyCode= "GBP", CurrencySymbol= "£", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "United States", CountryCode= "US", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Uruguay", CountryCode= "UY", CurrencyName= "Peso", CurrencyCode= "UYU", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Uzbekistan", CountryCode= "UZ", CurrencyName= "Som", CurrencyCode= "UZS", CurrencySymbol= "лв", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Vanuatu", CountryCode= "VU", CurrencyName= "Vatu", CurrencyCode= "VUV", CurrencySymbol= "Vt", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Vatican City", CountryCode= "VA", CurrencyName= "Euro", CurrencyCode= "EUR", CurrencySymbol= "€", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Venezuela", CountryCode= "VE", CurrencyName= "Bolívar", CurrencyCode= "VES", CurrencySymbol= "Bs.", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Vietnam", CountryCode= "VN", CurrencyName= "Dong", CurrencyCode= "VND", CurrencySymbol= "₫", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Yemen", CountryCode= "YE", CurrencyName= "Rial", CurrencyCode= "YER", CurrencySymbol= "ر.ي", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Zambia", CountryCode= "ZM", CurrencyName= "Kwacha", CurrencyCode= "ZMW", CurrencySymbol= "K", CurrencySymbolPlacement= "Left"},
            new Currency(){CountryName= "Zimbabwe", CountryCode= "ZW", CurrencyName= "Dollar", CurrencyCode= "USD", CurrencySymbol= "$", CurrencySymbolPlacement= "Left"}
       };
            // This step runs after the whole list is built and before it is returned. Every entry
            // is rewritten, so no returned record keeps its bare three-letter code in
            // CurrencyCode.
            foreach (Currency item in _countryCurrencies)
            {
                // This rewrites CurrencyCode in place as "CountryName (Code)". For example,
                // Albania with ALL becomes "Albania (ALL)", and Austria and Belgium become
                // "Austria (EUR)" and "Belgium (EUR)", which tells apart entries that share a
                // code. Code that needs the bare code must take it from between the parentheses or
                // look it up elsewhere. The rewrite does not build up across calls, because each
                // call creates new objects.
                item.CurrencyCode = item.CountryName + " (" + item.CurrencyCode+")";
            }
            // The caller receives its own list object, and later calls return different lists
            // holding equal data. Keeping a reference to an earlier result therefore does not
            // reflect anything done to a later one.
            return _countryCurrencies;
        }

        /// <summary>
        /// A static flag that starts as false and is never changed by this class. Since it is
        /// shared, a value set by one page affects every page that reads it.
        /// </summary>
        public static bool IsPhotoBind = false;
    }
}
