/*
 * Runs the e-book sale as a status kept in PlayerPrefs. Buying sets PushedBuy, and the purchase
 * callback or a later store connect moves it to PaymentSucces and opens the e-mail popup. A valid
 * address starts a web-service call whose reply code moves the status to EmailSent or
 * BookDownloaded. The store-connect callback also decides whether the buy options and the promo
 * appear, and the download ID in the reply later lets DownloadEbook open the download page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Ebook : Singleton<Ebook> {

	[SerializeField] private Text 		ebookPrice; 	
	[SerializeField] private Text 		emailAdresTextfield;
	[SerializeField] private GameObject ebookPromoIndexButton;

	private		bool				ebookAvailableForPurchase;
	public	bool				EbookAvailableForPurchase {get {return ebookAvailableForPurchase ;}}
	private EbookPurchaseStatus 	currentStatus;
	public 	EbookPurchaseStatus 	CurrentStatus { 
		get {
			return currentStatus;
		} 
		// Every change is written to PlayerPrefs, so a purchase still at PushedBuy when the app
		// closes is picked up by OnConnectFinished on the next launch.
		set {
			currentStatus = value;
			PlayerPrefs.SetString("CurrentEbookStatus", currentStatus.ToString());
		}
	}
		
	private	string 				emailAdres = string.Empty;
	private	string 				oldEmailAdres = string.Empty;
	private string				downloadID = string.Empty;

	public	string				EmailAdres {get {return emailAdres ;} set{

		emailAdres = value;
		PlayerPrefs.SetString ("emailadres", emailAdres);
	} }

	void Awake(){
		// The stored text must be an EbookPurchaseStatus name or Enum.Parse throws; when nothing
		// is stored, the status is BaseState.
		if(PlayerPrefs.GetString("CurrentEbookStatus") != string.Empty){
			currentStatus = (EbookPurchaseStatus) System.Enum.Parse (typeof(EbookPurchaseStatus), PlayerPrefs.GetString("CurrentEbookStatus"));  // convert from string to enum
		}else {
			currentStatus = EbookPurchaseStatus.BaseState;
		}
		if(PlayerPrefs.GetString("emailadres") != string.Empty){
			emailAdres = PlayerPrefs.GetString ("emailadres");
		}
	}
	public void testSetStatus(string status){
		CurrentStatus = (EbookPurchaseStatus) System.Enum.Parse (typeof(EbookPurchaseStatus), status);  // convert from string to enum
	}

	public void OnConnectFinished(bool isSuccess){
		// Buying is offered only after a successful connect, when the product isn't owned yet and
		// the theme allows it.
		if (!isSuccess || Singleton<IapStore>.Instance.IsProductPurchased("ebook1") ||!SettingsTheme.IsEbookAvailable) {
			enableEbookBuyingOptions(false);
		} else {
			enableEbookBuyingOptions(true);
			ebookPrice.text = Singleton<IapStore>.Instance.GetLocalizedPrice("ebook1");

		}
		// A status still at PushedBuy on a product the store reports as owned is treated as paid,
		// and the address is asked for without opening the popup twice.
		if (CurrentStatus == EbookPurchaseStatus.PushedBuy && Singleton<IapStore>.Instance.IsProductPurchased("ebook1")){
			CurrentStatus = EbookPurchaseStatus.PaymentSucces;
			if (PopupScreen.CurrentlyOpenPopup != PopupType.GetEmail) {
				PopupManager.instance.OpenPopup(PopupType.GetEmail);
			}
		}
	}

	public void enableEbookBuyingOptions(bool available){
		ebookAvailableForPurchase = available;
		WindowManager.instance.SetIndexPromoButtons();
		if (!available) {
			PopupManager.instance.RemovePromoFromAvailableList(PopupType.EbookPromo);
		}
	}
	
	
//------------ Buy Ebook ----------	
	public void BuyEbook(){
		if (Singleton<IapStore>.Instance.IsStoreAvailable()) {
			CurrentStatus = EbookPurchaseStatus.PushedBuy;
			Singleton<IapStore>.Instance.PurchaseProduct("ebook1");
		} else {
			PopupManager.instance.ShowNotification ("The Store is not available. Please try at another moment.");
		}
	}

//-------- Purchase finished ---------
	public void OnPurchaseFinished(string productID, bool isSuccess){
		// Other product IDs are ignored; a failed e-book purchase resets the status so buying can
		// start over.
		if (productID == "ebook1" && isSuccess) {
			CurrentStatus = EbookPurchaseStatus.PaymentSucces;
			PopupManager.instance.OpenPopup(PopupType.GetEmail);
			PopupManager.instance.SetDontAsk(PopupType.EbookPromo);
		} else if (productID == "ebook1"){
			PopupManager.instance.ShowNotification("Something went wrong. Please try again.");
			CurrentStatus = EbookPurchaseStatus.BaseState;
		}

	}

//---------------------------------
// Check email adress, email ebook
//---------------------------------
	public void HandleValidEmailAdress(){
		// The status moves on before the request, so a failed or unrecognised reply leaves it at
		// MailAdresCollected.
		CurrentStatus = EbookPurchaseStatus.MailAdresCollected;
		if (EmailAdres.Length > 2) {  // check if first attempt to send email succeeded. set oldadres, so mailserver can remove original email adress after success
			oldEmailAdres = EmailAdres;   
			EmailAdres = emailAdresTextfield.text;
			StartCoroutine(CallWebserviceSendEmail());
		}
		else {
			EmailAdres = emailAdresTextfield.text;
			StartCoroutine(CallWebserviceSendEmail());
			PopupManager.instance.SetDontAsk(PopupType.EbookPromo);
		}
	}

	public IEnumerator CallWebserviceSendEmail(){
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes (EmailAdres);
		string Base64Email =  System.Convert.ToBase64String(bytesToEncode);
		string Base64PrevEmail = string.Empty;
		if(oldEmailAdres.Length > 2){
			bytesToEncode = System.Text.Encoding.UTF8.GetBytes (oldEmailAdres);
			Base64PrevEmail =  System.Convert.ToBase64String(bytesToEncode);
		} 
		string url = "https://ws.ebookservice.example/ebooks/ebook.php?link=1&email=" + Base64Email + "&language=en&bookid=" + SettingsTheme.EbookID;
		if(oldEmailAdres.Length > 2){
			url += "&prevEmail=" + Base64PrevEmail;
		}
		WWW www = new WWW(url);
		yield return www;
		// The previous address is cleared after any reply, so it is sent only once.
		oldEmailAdres = string.Empty;
		// The reply is read as code,downloadID: "1,abc" gives code 1 and ID abc, while a
		// non-numeric first field leaves returncode at 0 and changes nothing.
		string[] result = www.text.Split (','); 
		int returncode;
		bool resultValid = int.TryParse(result[0], out returncode);			
		if (result.Length > 1) {
			downloadID = result[1];
		}
		if(returncode == 1 || returncode == 2){    // mail sent or already in database    -------------------------------  email sent
			PopupManager.instance.ShowSendMailNotification(EmailAdres);
			CurrentStatus = EbookPurchaseStatus.EmailSent;
		}
		else if(returncode == 3){                                               //------------------------------------------------ book downloaded on webserver
			CurrentStatus = EbookPurchaseStatus.BookDownloaded;

		}

	}

//------------------------------- Download ebook ------
	public void DownloadEbook(){
		// downloadID is held only in memory, so after a restart this does nothing until another
		// reply supplies it.
		if (downloadID == string.Empty) {
			return;
		}
		Application.OpenURL("http://download.ebookservice.example/ebook.php?order=" + downloadID );
	}

}
