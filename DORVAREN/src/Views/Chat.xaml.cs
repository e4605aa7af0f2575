/*
 * A Xamarin.Forms chat page that binds to a ChatViewModel built around a SP_PublishAds
 * conversation. The parameterless constructor uses an empty conversation flagged as the master
 * view. The other constructor takes a given conversation, shares its list through a static field
 * and hides the navigation bar. Incoming JSON is turned into messages for the view model.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_Categories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat : ContentPage
    {
        ChatViewModel vm;
        /// <summary>
        /// Static and shared by all instances; only the conversation constructor assigns it, so it
        /// points at the list of the last such page built.
        /// </summary>
        public static ListView MessageListView;
        public Chat()
        {
            InitializeComponent();
            SP_PublishAds conversation = new SP_PublishAds();
            conversation.IsChatMassterView = true;
            vm = new ChatViewModel(this, this.Navigation, conversation);
            BindingContext = vm;
            vm.PropertyChanged += ViewModel_PropertyChanged;
        }
        public Chat(SP_PublishAds conversation)
        {
            InitializeComponent();
            MessageListView = myListView;
            vm = new ChatViewModel(this, this.Navigation, conversation);
            BindingContext = vm;
            vm.PropertyChanged += ViewModel_PropertyChanged;

            NavigationPage.SetHasNavigationBar(this, false);
        }

        void ViewModel_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        public void ReceivedData(string data)
        {
            // Expects JSON matching IncommingObject; the parsed message goes to the view model
            // with true as the second argument.
            var chat = JsonConvert.DeserializeObject<IncommingObject>(data);
            vm.AddMessage(chat, true);
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            TempData.ChatCurrentUser = null;
            // Returning true marks the press as handled, so the default back navigation does not
            // happen.
            return true;
        }
    }
}
