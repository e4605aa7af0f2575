using DORVAREN.Models.Modules;
using DORVAREN.ViewModels.Modules.VM_MasterChat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    /// <summary>
    /// The Chat tab: the conversations kept on this phone.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterChatList : ContentPage
    {
        public MasterChatList()
        {
            InitializeComponent();
            BindingContext = new MasterChatListViewModel(this, Navigation, new SP_PublishAds());
        }

        /// <summary>
        /// Coming back from a conversation, the list is read again: its messages are read now.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send<object, IncommingObject>(this, "ChatMaster", null);
        }
    }
}
