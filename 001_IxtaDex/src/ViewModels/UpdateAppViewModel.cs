/*
 * Backs an update prompt by exposing a bindable image string and two commands, one that opens the
 * app's store page for the running platform and one that quits the application.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.ViewModels {
    public class UpdateAppViewModel : BaseViewModel {
        private string appstoreorgoogleplayimage;
        private ICommand updateButtonClickedCommand;
        private ICommand exitButtonClickedCommand;
        public string Appstoreorgoogleplayimage {
            get {
                return appstoreorgoogleplayimage;
            }

            set {
                appstoreorgoogleplayimage = value;
                // Raises the change notification so bound views reload the image after each
                // assignment.
                OnPropertyChanged();
            }
        }

        public UpdateAppViewModel() {
        }

        public ICommand UpdateButtonClickedCommand {
            get {
                // Each read builds a new Command around the handler, so the field holds only the
                // most recent instance; the empty private setter ignores writes.
                updateButtonClickedCommand = new Command(ExecuteUpdateButtonClickedCommand);
                return updateButtonClickedCommand;
            }

            private set {
            }
        }

        public ICommand ExitButtonClickedCommand {
            get {
                exitButtonClickedCommand = new Command(ExecuteExitButtonClickedCommand);
                return exitButtonClickedCommand;
            }

            private set {
            }
        }

        private async void ExecuteUpdateButtonClickedCommand() {
            string storeUrl;
            // The platform string picks the store link, and on any platform other than Android or
            // iOS nothing opens.
            if (Device.RuntimePlatform == Device.Android) {
                storeUrl =
                "https://play.google.com/store/apps/details?id=com.elletra.dorvario";
                await Xamarin.Essentials.Launcher.OpenAsync(storeUrl);
            } else if (Device.RuntimePlatform == Device.iOS) {
                storeUrl =
                "https://apps.apple.com/gb/app/sum-total-dorvario/id809116578?ls=1";
                await Xamarin.Essentials.Launcher.OpenAsync(storeUrl);
            }
        }

        private void ExecuteExitButtonClickedCommand() {
            // Reads Application.Current at press time, so an application instance must exist by
            // then.
            Xamarin.Forms.Application.Current.Quit();
        }
    }
}
