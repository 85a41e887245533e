/*
 * Loads an organization's policies and advert data from APIService on refresh, and runs four other
 * commands: a claim notification popup, a drop-down menu, the new-policy page and the policies
 * page. Refresh fills PolicyList, the advert image and placeholder strings, and two opposite
 * visibility flags. The ImageSource properties turn those strings into images according to the
 * platform. The advert image arrives as base64 text and is written to a temp file, whose path then
 * feeds PreviewImgSrc. Each navigation command shows a loading dialog, waits 250 ms, navigates,
 * and hides the dialog in a finally block, so the dialog closes even when navigation throws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.Models;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IxtaDex.ViewModels
{
    public partial class DashboadViewModel : BaseViewModel
    {
        /// <summary>
        /// Binds each command to its handler. Each command is built from an Action alone, with no
        /// CanExecute predicate, so all of them stay enabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DashboadViewModel()
        {
            PageRefreshedCommand = new Command(ExecutePageRefreshedCommand);
            NotificationClickedCommand = new Command(ExecuteNotificationClickedCommand);
            DropDownMenuButtonClickedCommand = new Command(ExecuteDropDownMenuButtonClickedCommand);
            BuyNewPolicyClickedCommand = new Command(ExecuteBuyNewPolicyClickedCommand);
            FindNewPolicyClickedCommand = new Command(ExecuteFindNewPolicyClickedCommand);
        }

        /// <summary>
        /// Policies bound to the list. The refresh replaces this collection as a whole; it does not
        /// add to the current one, and a null result is swapped for an empty collection.
        /// </summary>
        private ObservableCollection<MobPolicy> policyList;
        public ObservableCollection<MobPolicy> PolicyList
        {
            get => policyList;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref policyList, value);
        }


        /// <summary>
        /// True while a refresh body runs; both the normal path and the catch reset it to false.
        /// </summary>
        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref isRefreshing, value);
        }


        /// <summary>
        /// Set to the opposite of ShowPolicyListYn after each successful refresh. The placeholder
        /// shows only when the list is empty.
        /// </summary>
        private bool showPlacHolderYn;
        public bool ShowPlacHolderYn
        {
            get => showPlacHolderYn;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref showPlacHolderYn, value);
        }


        private bool showPolicyListYn;
        public bool ShowPolicyListYn
        {
            get => showPolicyListYn;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref showPolicyListYn, value);
        }


        /// <summary>
        /// File name or URI of the image shown when there are no active policies. A change also
        /// signals NoActivePolicyPlaceHolderSrc, so bindings read the converted source again.
        /// </summary>
        private string noActivePolicyPlaceHolder;
        public string NoActivePolicyPlaceHolder
        {
            get => noActivePolicyPlaceHolder;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref noActivePolicyPlaceHolder, value, onChanged: () => OnPropertyChanged(nameof(NoActivePolicyPlaceHolderSrc)));
        }


        private string adsPlaceHolder;
        public string AdsPlaceHolder
        {
            get => adsPlaceHolder;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref adsPlaceHolder, value, onChanged: () => OnPropertyChanged(nameof(AdsPlaceHolderSrc)));
        }

        /// <summary>
        /// Android loads the image by file name, as does any platform before a value is set. Other
        /// platforms treat a value as an absolute URI, and a relative value makes System.Uri throw.
        /// </summary>
        public ImageSource NoActivePolicyPlaceHolderSrc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Device.RuntimePlatform == Device.Android || NoActivePolicyPlaceHolder == null)
                    return ImageSource.FromFile(NoActivePolicyPlaceHolder);

                return ImageSource.FromUri(new System.Uri(NoActivePolicyPlaceHolder));
            }
        }

        /// <summary>
        /// Applies the same platform rule as NoActivePolicyPlaceHolderSrc to AdsPlaceHolder:
        /// FromFile on Android or when the value is null, otherwise an absolute URI that System.Uri
        /// must be able to parse.
        /// </summary>
        public ImageSource AdsPlaceHolderSrc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Device.RuntimePlatform == Device.Android || AdsPlaceHolder == null)
                {
                    return ImageSource.FromFile(AdsPlaceHolder);
                }
                else
                {
                    return ImageSource.FromUri(new System.Uri(AdsPlaceHolder));
                }
            }
        }

        private string name;
        public string Name
        {
            get => name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref name, value);
        }


        /// <summary>
        /// Base64 text of the advert image, taken from the last advert returned. It keeps its old
        /// value when a refresh returns no adverts.
        /// </summary>
        private string imgByte;
        public string ImgByte
        {
            get => imgByte;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref imgByte, value);
        }

        /// <summary>
        /// Path of the temp file that holds the decoded advert, as written by the refresh. A change
        /// also signals PreviewImgSrc.
        /// </summary>
        private string imgSource;
        public string ImgSource
        {
            get => imgSource;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ref imgSource, value, onChanged: () => OnPropertyChanged(nameof(PreviewImgSrc)));
        }

        /// <summary>
        /// This follows the same platform rule as the placeholder sources: a file name on Android
        /// and an absolute URI elsewhere. ImgSource is the path of the advert's image file.
        /// </summary>
        public ImageSource PreviewImgSrc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Device.RuntimePlatform == Device.Android || ImgSource == null)
                    return ImageSource.FromFile(ImgSource);

                return ImageSource.FromUri(new System.Uri(ImgSource));
            }
        }

        public ICommand PageRefreshedCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Runs the whole refresh on a worker thread. Any exception thrown inside Task.Run comes
        /// back at the await and lands in the catch, so this async void handler does not leak it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecutePageRefreshedCommand()
        {
            try
            {
                await Task.Run(() =>
                {
                    // IsRefreshing is cleared at the end of the body, and the catch clears it
                    // after an exception.
                    IsRefreshing = true;

                    // Blocks the worker thread until the async policy call finishes. GetResult
                    // rethrows the call's own exception, not an AggregateException. The cast needs
                    // the result to be an ObservableCollection at run time; any other type throws
                    // InvalidCastException, which the catch reports.
                    PolicyList = (ObservableCollection<MobPolicy>)APIService.Instance
                                                                          .PolicyGetByReferenceAsync(Util.MobUser.OrganizationId)
                                                                          .ConfigureAwait(true).GetAwaiter()
                                                                          .GetResult();

                    // Each advert overwrites the same three properties, so the last one wins. For
                    // example, with adverts A then B, ImgByte ends as B's image. With no adverts,
                    // the values from the previous refresh remain.
                    APIService.Instance.AdvertisementGetByOrganization(Util.MobUser.OrganizationId).ForEach(x =>
                    {
                        ImgByte = x.Image;
                        NoActivePolicyPlaceHolder = x.NoActivePolicyPlaceHolder;
                        AdsPlaceHolder = x.AdsPlaceHolder;
                    });

                    // Decoding runs only when an image string is present, and the image is kept as a
                    // file for the preview. Malformed base64 makes FromBase64String throw a
                    // FormatException, which the await passes to the catch below.
                    if (!string.IsNullOrEmpty(ImgByte))
                    {
                        // The stream factory is called once, with no cancellation. It returns a
                        // MemoryStream over the decoded bytes, and ToArray copies them out. The
                        // file name in the temp folder is fixed, so each refresh overwrites the
                        // previous advert file.
                        var sourceBuilder = ImageSource.FromStream(() => new System.IO.MemoryStream(System.Convert.FromBase64String(ImgByte)));
                        var advertFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "advert");
                        System.IO.File.WriteAllBytes(advertFile, ((System.IO.MemoryStream)((StreamImageSource)sourceBuilder).Stream.Invoke(System.Threading.CancellationToken.None)
                                                                        .Result).ToArray());
                        // Setting the path triggers PreviewImgSrc, which on Android loads the file
                        // by this name.
                        ImgSource = advertFile;
                    }

                    // A null result becomes an empty collection, so the Count check below cannot
                    // fail. Zero policies then shows the placeholder; one or more shows the list.
                    PolicyList = PolicyList == null ? new ObservableCollection<MobPolicy>() : PolicyList;

                    if (PolicyList.Count >= 1)
                    {
                        ShowPolicyListYn = true;
                        ShowPlacHolderYn = false;
                    }
                    else
                    {
                        ShowPolicyListYn = false;
                        ShowPlacHolderYn = true;
                    }

                    IsRefreshing = false;
                });
            }
            catch (System.Exception ex)
            {
                IsRefreshing = false;
                UserDialogs.Instance.HideLoading();
                // Shows the inner exception's message when the exception wraps another, otherwise
                // its own message.
                UserDialogs.Instance.Alert(ex.InnerException == null ? ex.Message : ex.InnerException.Message, "Dorvario", "OK");
            }
        }

        public ICommand NotificationClickedCommand { get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set; }

        /// <summary>
        /// Any failure is written only to debug output; the user sees no alert, and the finally
        /// block still closes the loader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecuteNotificationClickedCommand()
        {
            IProgressDialog loader = UserDialogs.Instance.Loading("Loading...");

            try
            {
                await Task.Delay(250);
                await Navigation.PushPopupAsync(new Views.DashboardClaimNotifyPage());
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Dashboard_BtnNotification_OnClicked ex: \r\n" + ex);
            }
            finally
            {
                loader.Hide();
            }
        }

        public ICommand DropDownMenuButtonClickedCommand { get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecuteDropDownMenuButtonClickedCommand()
        {
            IProgressDialog loader = UserDialogs.Instance.Loading("Loading...");

            try
            {
                await Task.Delay(250);

                // Routine codes select the action in the switch below. Only "1", "2" and "5"
                // exist, and every other value falls to the default, which does nothing.
                var items = new List<DropdownDM1> {
                    new DropdownDM1 { Title = "Bought Policy", Routine = "1" },
                    new DropdownDM1 { Title = localization.GetLocalizedTextFor("LblAboutUs"), Routine = "2" },
                    new DropdownDM1 { Title = localization.GetLocalizedTextFor("LblLogout"), Routine = "5" }
                };
                
                // Each row is a TextCell whose text is bound to the item's Title.
                var listView = new ListView
                {
                    ItemsSource = items,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        var textCell = new TextCell
                        {
                            TextColor = GlobalSettings.BASEBUTTONTEXTCOLOR,
                        };
                        textCell.SetBinding(TextCell.TextProperty, nameof(DropdownDM1.Title));
                        return textCell;
                    })
                };

                listView.ItemSelected += async (sender, e) =>
                {
                    // Returns early when there is no selection, so the cast and switch below never
                    // run on a null item.
                    if (((ListView)sender).SelectedItem == null) return;

                    // The open popup is closed before the chosen routine navigates.
                    await Navigation.PopPopupAsync();
                    switch (((DropdownDM1)e.SelectedItem).Routine)
                    {
                        case "1":
                            await Navigation.PushAsync(new Views.PoliciesPage());
                            break;
                        case "2":
                            await Navigation.PushPopupAsync(new Views.AboutUsPage());
                            break;
                        case "5":
                            // Offers a single option that cancels itself after 10 seconds. Logout
                            // runs only when the returned text equals the localized logout label,
                            // so cancelling or timing out skips it.
                            string response = await UserDialogs.Instance.ActionSheetAsync(null, null, null,
                                new System.Threading.CancellationTokenSource(System.TimeSpan.FromSeconds(10)).Token,
                                new[] { localization.GetLocalizedTextFor("LblLogout") });
                            if (response == localization.GetLocalizedTextFor("LblLogout"))
                            {
                                await Task.Delay(250);
                                // Replacing MainPage discards the current navigation stack and
                                // leaves the login page as the root.
                                App.Current.MainPage = new Views.LoginPage();
                                await UserDialogs.Instance.AlertAsync(localization.GetLocalizedTextFor("MSG0057"));
                            }
                            break;
                        default:
                            break;
                    }
                    // Called after the switch for every selection, whichever routine ran, unless
                    // one of the awaits above threw.
                    TapGestureRecognizer_Tapped(null, null);
                };

                var tgrHideOverlay = new TapGestureRecognizer();
                // Hides both the overlay and the menu only while the current page is a
                // DashboardPage.
                tgrHideOverlay.Tapped += (s, e) =>
                {
                    if (XFGloble.CurrentPage is Views.DashboardPage)
                        BtnDropdownMenuOverlay.IsVisible = BtnDropdownMenu.IsVisible = false;
                };
                BtnDropdownMenuOverlay.GestureRecognizers.Add(tgrHideOverlay);

                // Requires the first child of BtnDropdownMenu to be a StackLayout, or the cast
                // throws and the catch logs it. The previous list (DListView) is removed and the
                // new list goes in at position 1.
                StackLayout stackLayout = (StackLayout)BtnDropdownMenu.Children[0];
                stackLayout.Children.Remove(DListView);
                                stackLayout.Children.Insert(1, listView);

                HideShowMenu();

                // Keeps the new list so the next run of this command removes it before inserting a
                // fresh one.
                DListView = listView;

            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Dashboard_BtnDropdownMenu_OnClicked ex: \r\n" + ex);
            }
            finally
            {
                loader.Hide();
            }
        }

        public ICommand BuyNewPolicyClickedCommand { get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecuteBuyNewPolicyClickedCommand()
        {
            IProgressDialog loader = UserDialogs.Instance.Loading("Loading...");

            try
            {
                // The pause runs with the loader shown, and then the new-policy page is pushed
                // onto the navigation stack.
                await Task.Delay(250);
                await Navigation.PushAsync(new Views.NewInsurancePolicyPage(0));
            }
            catch (System.Exception ex)
            {
                // Failures go only to debug output, and the finally block closes the loader in
                // every case.
                Debug.WriteLine("Dashboard_BtnBuyNewPolicy_OnClicked ex: \r\n" + ex);
            }
            finally
            {
                loader.Hide();
            }
        }

        public ICommand FindNewPolicyClickedCommand { get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set; }

        /// <summary>
        /// Opens the same policies page as drop-down routine "1", after the same loader and 250 ms
        /// pause as the other commands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ExecuteFindNewPolicyClickedCommand()
        {
            IProgressDialog loader = UserDialogs.Instance.Loading("Loading...");

            try
            {
                await Task.Delay(250);
                await Navigation.PushAsync(new Views.PoliciesPage());
            }
            catch (System.Exception ex)
            {
                // Navigation errors are written only to debug output, and the loader is hidden in
                // the finally block.
                Debug.WriteLine("Dashboard_BtnFindMyNewPolicy_OnClicked ex: \r\n" + ex);
            }
            finally
            {
                loader.Hide();
            }
        }
    }
}
