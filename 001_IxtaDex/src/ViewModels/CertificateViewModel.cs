/*
 * Fetches the documents attached to one policy and saves the first as a PDF certificate, and
 * models each fetched document with a preview image. The constructor stores the policy id and
 * binds DownloadCertificateClicked to ExecuteDownloadCertificateClicked. That handler posts the
 * id, fetches each listed document's Base64 content, and fills DocumentList and PolicyDocument. It
 * then either alerts that the document has expired or numbers the list and saves the PDF.
 */
using Acr.UserDialogs;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Model;
using IxtaDex.Shared.Utils;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace IxtaDex.ViewModels
{
    public class CertificateViewModel:BaseViewModel
    {
        string policyDocument ;
        long polUid ;
        string url;
        ObservableCollection<Document> documentList;
        ICommand downloadCertificateClicked;
        public string PolicyDocument { get => policyDocument; set => SetProperty(ref policyDocument, value); }
        public long PolUid { get => polUid; set => SetProperty(ref polUid, value); }
        public string Url1 { get => url; set => SetProperty(ref url, value); }

        public ObservableCollection<Document> DocumentList { get => documentList; set => SetProperty(ref documentList, value); }

        public CertificateViewModel(long polUid)
        {
            
            this.polUid = polUid;
            DownloadCertificateClicked = new Command(ExecuteDownloadCertificateClicked);
        }
        public ICommand DownloadCertificateClicked { get => downloadCertificateClicked; set => SetProperty(ref downloadCertificateClicked, value); }
        async public void ExecuteDownloadCertificateClicked()
        {
            // This local client shadows the inherited _httpClient field and sends no Authorization
            // header.
            var _httpClient = new System.Net.Http.HttpClient();

            var json = JsonConvert.SerializeObject(new PoliciesDocumentRequest { PolicyNumber = polUid });
            var contentPolicies = new StringContent(json, Encoding.UTF8, "application/json");

            var wordslist = await _httpClient.PostAsync(GlobalVariable.PolicyDocumentAPI, contentPolicies);
            var jsonResult = await wordslist.Content.ReadAsStringAsync();

            var vResMsg = await System.Threading.Tasks.Task.Run(() => JsonConvert.DeserializeObject<List<PoliciesDocument>>(jsonResult));

            #region 20220520
            if (vResMsg.Count>0)
            {
                PolicyDocument LPolicyDocument = new PolicyDocument();


                // A new collection on each run; the later documentList.Add calls and the numbering
                // loop rely on the setter having stored it in the field.
                DocumentList = new ObservableCollection<Document>();
                foreach (var item in vResMsg)
                {
                    LPolicyDocument = new PolicyDocument();
                    // GetAwaiter().GetResult() blocks until each document's content arrives, so
                    // fetches run one at a time in list order.
                    var vResult = System.Threading.Tasks.Task.Run(() => new PolicyConvertFileClient().GetPolicyDocBase64ByEntityIdAsync(item.DocumentId.Value)).GetAwaiter().GetResult();
                    LPolicyDocument = System.Threading.Tasks.Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<PolicyDocument>(vResult)).GetAwaiter().GetResult();

                    // Entries whose content deserializes to null are skipped; every added document
                    // starts with SrlNo 1 and is renumbered later.
                    if (LPolicyDocument != null)
                    documentList.Add(item: new Document {Base64=LPolicyDocument.DocumentBase64, SrlNo=1 }); 
                }
                // The first document is the certificate saved below.
                PolicyDocument = documentList.Count > 0 ? documentList[0].Base64 : null;
                
            }
            #endregion
            // Only the first returned entry's DocumentType decides: null or empty shows the alert
            // and saves nothing, even though DocumentList was already filled.
            if (vResMsg.Count > 0 && string.IsNullOrEmpty(vResMsg[0].DocumentType))
            {
                
                #region 20220520
                // Empty contact fields are left out; with only MobProvEmail and MobProvName set,
                // the text is the expired message, a space, the email, " , " and the name.
                await UserDialogs.Instance.AlertAsync(LangResources.Resources.DocumentExpired + " " + (string.IsNullOrEmpty(MobProvEmail) ? "" : MobProvEmail) +
                    (string.IsNullOrEmpty(MobProvDirectCall) ? "" : " / " + MobProvDirectCall) +
                    (string.IsNullOrEmpty(MobProvContact) ? "" : " / " + MobProvContact) +
                    (string.IsNullOrEmpty(MobProvName) ? "" : " , " + MobProvName) +
                    (string.IsNullOrEmpty(MobProvAddress) ? "" : "," + MobProvAddress),"Error","OK");
                #endregion
                return;
            }


            // Without documents there is nothing to number or save.
            if (documentList == null)
                return;

            #region D20220523

            foreach (var doc in documentList)
            {
                // IndexOf returns the zero-based position, so three documents are numbered 1, 2
                // and 3.
                doc.SrlNo = documentList.IndexOf(doc) + 1;
            }

           

            #endregion
            

            var progress = UserDialogs.Instance.Loading(Strings.PdfLoadingMsg,null,Strings.Cancel);

            #region 20220520
            // PolicyDocument holds the first document's Base64; it is first offered to the PDF
            // builder as a URL or HTML string, and if that yields no document the Base64 is
            // decoded and its raw bytes saved instead.
            PdfCore.Document document = PdfCore.Document.CreatePdfFromUrlOrHtmlString(PolicyDocument);

            if (document != null)
                await Task.Run(() => new SaveCertificatePDFFile().Convert(document.ToBytes()));
            else
                await Task.Run(() => new SaveCertificatePDFFile().Convert(System.Convert.FromBase64String(PolicyDocument)));
            progress.Hide();
            #endregion
        }
        void Convert()
        {

        }
    }
        public partial class Document
        {
            #region D20220521
            int srlNo;
        string base64, url;
        /// <summary>
        /// SrlNo writes its field directly, so renumbering raises no change notification, unlike
        /// Base64 and Url.
        /// </summary>
        public int SrlNo { get => srlNo; set => srlNo = value; }
        public string Base64 { get => base64; set => SetProperty(ref base64, value); }
        public string Url { get => url; set => SetProperty(ref url, value); }
        /// <summary>
        /// A non-empty Base64 wins and is decoded on every get; otherwise Url must parse as an
        /// absolute URI, so a relative path like img/a.png falls back to no_image.png.
        /// </summary>
        public Xamarin.Forms.ImageSource PreviewImgSrc { get
            {

                byte[] LPolicyWalletImage;
                var LInvalidMimeType = new Xamarin.Forms.FileImageSource { File = "no_image.png" };

                #region D20220402
                if(!string.IsNullOrEmpty(Base64))
                {
                    LPolicyWalletImage = Convert.FromBase64String(Base64);
                    // The factory builds a new MemoryStream over the same bytes each time it is
                    // called, so the image can be read more than once.
                    return Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(LPolicyWalletImage));
                }
                else
                {
                    Uri LImageSource;
                    if (!(Uri.TryCreate(Url, UriKind.Absolute, out LImageSource)))
                    {
                        return LInvalidMimeType;
                    }
                    else
                    return Xamarin.Forms.ImageSource.FromUri(LImageSource);
                }
                #endregion
        
        }
            }
        #endregion
    }
}
