/*
 * A single scene component picks the interface language from the device's system language once, in
 * Awake. It writes translated strings into its Text fields and into static strings that other code
 * reads. It loads the matching translated assets from Resources and swaps each Sprite onto the
 * listed Image whose GameObject has the same name. It also builds a static table of promotional
 * titles keyed by package id, which the static GetOtherAppPromoText combines with a
 * language-specific prefix and suffix. Because the static strings and the table are filled only in
 * Awake, callers that read them need this component's Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every branch keys on Application.systemLanguage. Any language without its own case, for example
/// Japanese, falls through to the default English branch in each switch. The text, the sprite path
/// and the promo table therefore always agree on one language.
/// </summary>
public class SettingsLocale : MonoBehaviour
{
	/// <summary>
	/// Cached result of the scene lookup below. Awake never assigns it, so it stays null until the
	/// instance property is first read.
	/// </summary>
	private static SettingsLocale _instance;
	/// <summary>
	/// Lazy accessor. The first read searches the loaded scene with FindObjectOfType and caches the
	/// hit. If no SettingsLocale is active, it returns null, and later reads repeat the search
	/// until one is found.
	/// </summary>
	public static SettingsLocale instance
	{
		get {

			// Unity's overloaded null check also treats a destroyed component as null, so a stale
			// cached reference is replaced by a fresh search.
			if (_instance == null)
				_instance = FindObjectOfType<SettingsLocale>();
			
			return _instance;
		}
	}

	/// <summary>
	/// Images whose sprites may be replaced by translated versions. The 29 slots are only the field
	/// initializer's default, and serialized Inspector data can change both the length and the
	/// contents. Empty slots are skipped during matching, so null entries are harmless.
	/// </summary>
	public Image[]	buttons = new Image[29];

	/// <summary>
	/// Holds every asset returned by Resources.LoadAll for the chosen language, not only sprites.
	/// It stays null when Awake exits early for the simple theme.
	/// </summary>
	private object[] localizedSprites;

	/// <summary>
	/// Read-only view of the loaded assets. It exposes the same array instance, so callers see
	/// whatever Awake stored, including null.
	/// </summary>
	public object[]	LocalizedSprites
	{
		get{ return localizedSprites;}
	}

	/// <summary>
	/// Scene Text components that Awake overwrites with the translated wording. All of them must be
	/// assigned in the Inspector, or Awake throws a NullReferenceException on the first one it
	/// touches, unless the simple theme makes it return first.
	/// </summary>
	public Text AskRateText;
	public Text AskRateTextIndex;
	public Text LoadingText;
	public Text LoadingTextBackground;
	public Text SavingText;
	public Text UpdateText;
	public Text noadsText;
	public Text noadsPromoText;
	public Text restoreText;
	/// <summary>
	/// Written only by setLocalizedPrice, never by Awake.
	/// </summary>
	public Text priceText;
	public Text pricePromoText;
	public Text AskFacebookText;

	/// <summary>
	/// Translated strings kept as statics so that code without a reference to this component can
	/// read them. They stay null until Awake has run with the simple theme off.
	/// </summary>
	public static string PushText1;
	public static string PushTextNew;
	public static string restorePopupTitle;
	public static string restorePopupSucces;
	public static string restoreFailed;
	/// <summary>
	/// Two-letter code appended to the sprite path. Chinese uses "cn" here, not an ISO 639-1 code,
	/// so code that compares against ISO codes will not match it.
	/// </summary>
	public static string LanguageCode;
	public static string ShareTitle;
	public static string ShareMessage;
	public static string AskRateTextWP;
	public static string AskRateTitleWP;
	/// <summary>
	/// Resources-relative path of the translated assets. Awake rebuilds it from the base string
	/// each time, so a second Awake does not append a second suffix.
	/// </summary>
	public static string PathToLocaleFile;
	/// <summary>
	/// Prefix and suffix wrapped around a promo title by GetOtherAppPromoText. An empty prefix
	/// selects that method's shorter format.
	/// </summary>
	private static string firstPartOffPromoText;
	private static string lastPartOffPromoText;

	/// <summary>
	/// Maps a package id to that app's localized title. It is static, so it is shared by all
	/// instances and by the static GetOtherAppPromoText.
	/// </summary>
	private static Dictionary<string, string> OtherAppTitles = new Dictionary<string, string>();

	/// <summary>
	/// Awake runs before any Start, so the text, the statics and the promo table are ready for
	/// other components' Start methods. Within one frame, the order relative to other components'
	/// Awake methods is not guaranteed.
	/// </summary>
	private void Awake()
	{
		// With the simple theme, nothing below runs. The Text components keep their serialized
		// wording, the static strings stay null, localizedSprites stays null, and the promo table
		// stays empty.
		if (SettingsTheme.IsSimpleTheme)
			return;

		// Reset to the base path on each run. Each language case then appends its code, for
		// example German gives "Translate/translatesheet_de".
		PathToLocaleFile = "Translate/translatesheet_";

		// Every case, the default included, sets the path suffix and the language code, so the
		// sprite lookup below always has a complete path.
		switch (Application.systemLanguage)
        {
            case SystemLanguage.Dutch:
                PathToLocaleFile += "nl";
                LanguageCode = "nl";
                AskRateText.text = "Vind je dit een Leuke app?";
                AskRateTextIndex.text = "Vind je dit een Leuke app?";
                AskRateTextWP = "Vind je dit een leuke app? Help ons met een rating.";
                AskRateTitleWP = string.Empty;
				ShareTitle = "Leuke Tekening";
				ShareMessage = "Ook zin om te tekenen? Maak je eigen: ";
                LoadingText.text = "Laden";
                LoadingTextBackground.text = "Laden";
                SavingText.text = "Opslaan..";
                UpdateText.text = "We hebben deze app volledig opnieuw ontworpen. Ontdek alle nieuwe mogelijkheden! Veel plezier!";
                PushText1 = "Zin om je kleurplaat af te maken?";
                PushTextNew = "Nieuwe kleurplaten beschikbaar!";
                noadsText.text = "Nooit meer advertenties in deze app?";
                noadsPromoText.text = "Nooit meer advertenties in deze app?";
                restoreText.text = "Al eerder gekocht? ";
                restorePopupTitle = "Herstellen aankoop";
                restorePopupSucces = "Gelukt";
                restoreFailed = "Mislukt";
                AskFacebookText.text = "Wil je vrienden mee laten genieten? Deel deze app op Facebook.";
                break;
			case SystemLanguage.German:
                PathToLocaleFile += "de";
                LanguageCode = "de";
                AskRateText.text = "Nette app?";
                AskRateTextIndex.text = "Nette app?";
                AskRateTextWP = "Nette app? Bitte geben Sie eine Rezension..";
                AskRateTitleWP = string.Empty;
				ShareTitle = "Schöne Zeichnung";
				ShareMessage = "Lust zu malen? Erstelle deine eigenen Entwürfe: ";
                LoadingText.text = "Wird geladen";
                LoadingTextBackground.text = "Wird geladen";
				SavingText.text = "..Speichern..";
                UpdateText.text = "Wir haben diese App neu gestaltet. Entdecke alle neuen Funktionen. Viel Spaß!";
                PushText1 = "Möchten Sie Ihre Zeichnung fortsetzen?";
                PushTextNew = "Neue Malvorlagen verfügbar!";
                noadsText.text = "Keine Anzeigen in dieser App?";
                noadsPromoText.text = "Keine Anzeigen in dieser App?";
                restoreText.text = "Bereits gekauft? ";
                restorePopupTitle = "Wiederherstellen kauf";
                restorePopupSucces = "Erfolgreich";
                restoreFailed = "Nicht erfolgreich";
				AskFacebookText.text = "Bitte teilen Sie diese App auf Facebook..";
                break;
			case SystemLanguage.French:
                PathToLocaleFile += "fr";
                LanguageCode = "fr";
                AskRateText.text = "Tu aimes cette app?";
                AskRateTextIndex.text = "Tu aimes cette app?";
                AskRateTextWP = "Tu aimes cette app? S'il vous plait nous donner votre avis..";
                AskRateTitleWP = string.Empty;
                ShareTitle = "Joli Dessin";
				ShareMessage = "Tu veux dessiner ? Creer ton dessin: ";
                LoadingText.text = "Chargement..";
                LoadingTextBackground.text = "Chargement..";
                SavingText.text = "..Enregistrement..";
                UpdateText.text = "Nous avons actualise cette app. Decouvre les nouvelles fonctions. Amuse-toi bien !" ;
                PushText1 = "Vous voulez terminer votre dessin?";
                PushTextNew = "Nouveaux dessins disponibles!";
                noadsText.text = "Supprimer les annonces dans cette app?";
                noadsPromoText.text = "Supprimer les annonces dans cette app?";
                restoreText.text = "Deja achete? ";
                restorePopupTitle = "Restaurer des achats";
                restorePopupSucces = "Succes";
                restoreFailed = "Manque";
				AskFacebookText.text = "Partagez cette app sur Facebook..";
                break;
            
			case SystemLanguage.Portuguese:
                PathToLocaleFile += "pt";
                LanguageCode = "pt";
                AskRateText.text = "Voce gosta deste aplicativo?";
                AskRateTextIndex.text = "Voce gosta deste aplicativo?";
                AskRateTextWP = "Voce gosta deste aplicativo? Por favor, de-nos uma classificacao.";
                AskRateTitleWP = string.Empty;
                ShareTitle = "Desenho bonito";
				ShareMessage = "Também gosta de desenhar? Crie o seu proprio:";
                LoadingText.text = "Carregando..";
                LoadingTextBackground.text = "Carregando..";
                SavingText.text = "..Salvando..";
                UpdateText.text = "O nosso aplicativo foi completamente remodelado. Descubra todas as novas funcionalidades. Divirta-se!" ;
                PushText1 = "Você quer terminar o seu desenho?";
                PushTextNew = "Novas páginas para colorir disponível!";
                noadsText.text = "Remover anuncios nesta aplicativo?";
                noadsPromoText.text = "Remover anuncios nesta aplicativo?";
                restoreText.text = "Ja adquiridos? ";
                restorePopupTitle = "Restaurar Compras";
                restorePopupSucces = "Sucesso";
                restoreFailed = "Falhou";
				AskFacebookText.text = "Compartilhe este app no Facebook..";
                break;

			case SystemLanguage.Spanish:
                PathToLocaleFile += "es";
                LanguageCode = "es";
                AskRateText.text = "¿Te gusta esta app?";
                AskRateTextIndex.text = "¿Te gusta esta app?";
                AskRateTextWP = "¿Te gusta esta app? Por favor dénos una opinión.";
                AskRateTitleWP = string.Empty;
                ShareTitle = "Bonito dibujo";
				ShareMessage = "¿Quieres dibujar también? Crea tu propio dibujo: ";
                LoadingText.text = "Cargando..";
    			LoadingTextBackground.text = "Cargando..";
                SavingText.text = "..Guardando..";
                UpdateText.text = "Hemos redisenado por completo esta app. Descubre todas las nuevas posibilidades. ¡Disfruta!" ;
                PushText1 = "Usted quiere terminar su dibujo?";
                PushTextNew = "Nuevas páginas para colorear disponible!";
                noadsText.text = "Evitar los anuncios en esta app?";
                noadsPromoText.text = "Evitar los anuncios en esta app?";
                restoreText.text = "Ya comprado? ";
                restorePopupTitle = "Restaurar Compras";
                restorePopupSucces = "Exitoso";
                restoreFailed = "Fracasado";
				AskFacebookText.text = "Compartir esta app en Facebook..";
                break;

			case SystemLanguage.Italian:
                PathToLocaleFile += "it";
                LanguageCode = "it";
                AskRateText.text = "Ti piace questa app? ";
                AskRateTextIndex.text = "Ti piace questa app? ";
                AskRateTextWP = "Ti piace questa app? Vi preghiamo di darci un voto.";
                AskRateTitleWP = string.Empty;
                ShareTitle = "Bel disegno";
				ShareMessage = "Anche a te piace disegnare? Prova anche tu: ";
                LoadingText.text = "Caricamento..";
                LoadingTextBackground.text = "Caricamento..";
                SavingText.text = "..Salvataggio..";
                UpdateText.text = "Questa app è stata completamente ridisegnata! Scopri tutte le nuove funzionalità! Buon divertimento!" ;
                PushText1 = "Vuoi finire il disegno?";
                PushTextNew = "Nuove pagine da colorare disponibili!";
                noadsText.text = "Rimuovere gli annunci in questa app?";
                noadsPromoText.text = "Rimuovere gli annunci in questa app?";
                restoreText.text = "Già acquistato? ";
                restorePopupTitle = "Ripristinare acquisti";
                restorePopupSucces = "Successo";
                restoreFailed = "Non riuscita";
				AskFacebookText.text = "Condividi questa app su Facebook..";
                break;

			case SystemLanguage.Russian:
                PathToLocaleFile += "ru";
                LanguageCode = "ru";
                AskRateText.text = "Понравилось приложение?";
                AskRateTextIndex.text = "Понравилось приложение?";
                AskRateTextWP = "Понравилось приложение? Пожалуйста, дайте нам голос.";
                AskRateTitleWP = string.Empty;
                // The Russian and Chinese cases switch AskRateText, noadsText, noadsPromoText and
                // restoreText to Unity's built-in font. The other Text fields, AskRateTextIndex
                // among them, keep the font from the Inspector.
                AskRateText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                ShareTitle = "Красивая графика";
				ShareMessage = "Нравится рисунок? Создай свой:  ";
				LoadingText.text = "Загрузка…";
                LoadingTextBackground.text = "Загрузка…";
				SavingText.text = "Сохранение";
                UpdateText.text = "Мы изменили дизайн. Раскрой новые возможности игры!" ;
                PushText1 = "Вы хотите, чтобы закончить свой рисунок?";
                PushTextNew = "Новые раскраски доступны!";
                noadsText.text = "удалить объявления в этом приложении.";
                noadsText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                noadsPromoText.text = "удалить объявления в этом приложении.";
                noadsPromoText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                restoreText.text = "уже купили? ";
                restoreText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                restorePopupTitle = "восстановить покупку";
                restorePopupSucces = "успех";
                restoreFailed = "не удалось";
				AskFacebookText.text = "Please share this app on Facebook";
                break;

			case SystemLanguage.Chinese:
                PathToLocaleFile += "cn";
                LanguageCode = "cn";
                AskRateText.text = "评价我们?";
                AskRateTextIndex.text = "评价我们?";
                AskRateTextWP = "评价我们? 请给我们一票。";
                AskRateTitleWP = string.Empty;
                AskRateText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                ShareTitle = string.Empty;
				ShareMessage = "也喜欢画画吗？创作你自己的：";
				LoadingText.text = "载入中…";
                LoadingTextBackground.text = "载入中…";
				SavingText.text = "保存中";
                UpdateText.text = "我们完全重新设计了该app，请体验所有的新功能。祝你玩开心！" ;
                PushText1 = "你要完成你的圖紙？";
                PushTextNew = "新的着色页可用";
                noadsText.text = "在此應用程序中刪除廣告?";
                noadsText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                noadsPromoText.text = "在此應用程序中刪除廣告?";
                noadsPromoText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                restoreText.text = "恢復報價";
                restoreText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                restorePopupTitle = "恢復報價";
                restorePopupSucces = "成功";
                restoreFailed = "失敗";
				AskFacebookText.text = "Please share this app on Facebook";
                break;
            
			// Covers English and every unlisted language. Unlike the named cases, it does not
			// assign ShareTitle.
			default:
                PathToLocaleFile += "en";
                LanguageCode = "en";
                AskRateText.text = "Do you like this app?";
                AskRateTextIndex.text = "Do you like this app?";
                AskRateTextWP = "Do you like this app? Please give us a rating.";
                AskRateTitleWP = string.Empty;
				ShareMessage = "Like to draw too? Create your own: ";
                LoadingText.text = "Loading..";
                LoadingTextBackground.text = "Loading..";
                SavingText.text = "..Saving..";
                UpdateText.text = " We completely redesigned this app. Discover all the new features. Enjoy it!" ;
                PushText1 = "Do you want to finish your drawing?";
                PushTextNew = "We added new coloring pages. Enjoy Coloring!";
                noadsText.text = "Remove ads in this app?";
                noadsPromoText.text = "Remove ads in this app?";
                restoreText.text = "Already bought: ";
                restorePopupTitle = "Restore Purchase";
                restorePopupSucces = "Success";
                restoreFailed = "Failed";
				AskFacebookText.text = "Please share this app on Facebook";
                break;
        }
		// Returns every asset Unity finds at this path under any Resources folder. A missing path
		// yields an empty array, not null, so the loop below simply does nothing.
		localizedSprites = Resources.LoadAll(PathToLocaleFile);
		// Non-sprite assets at the path, such as textures, are skipped by the type check. Each
		// sprite is compared with every listed Image.
		foreach (object thisObject in localizedSprites)
		{
			// Compares the exact runtime type rather than using "is". The cast below therefore
			// cannot produce null.
			if (thisObject.GetType() == typeof(Sprite))
			{
				var o = thisObject as Sprite;
				// Matching is by GameObject name, not by Image reference. Every Image with that
				// name receives the sprite. If two sprites share a name, the one later in the
				// array wins.
				foreach (Image i in buttons)
					if (i != null)
						if (i.gameObject.name == o.name)
							i.sprite = o;
			}
		}

		// Builds the promo table last, after the interface text and sprites are set.
		LoadOtherAppTitles();
	}

	/// <summary>
	/// Prefixes an already formatted price string with a localized label and mirrors the result
	/// into the promo price label. For example, German with "1,99" yields "Preis: 1,99". The method
	/// does not depend on Awake, but priceText and pricePromoText must be assigned.
	/// </summary>
	public void setLocalizedPrice(string price)
	{
		// Branches on the system language again instead of reading LanguageCode, so it works even
		// when Awake returned early for the simple theme.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Dutch:
				priceText.text = "Prijs: " + price;
				break;

			case SystemLanguage.German:
				priceText.text = "Preis: " + price;
				break;

			case SystemLanguage.French:
				priceText.text = "Prix: " + price;
				break;

			case SystemLanguage.Portuguese:
				priceText.text = "Preco: " + price;
				break;

			case SystemLanguage.Spanish:
				priceText.text = "Precio: " + price;
				break;

			case SystemLanguage.Italian:
				priceText.text = "Prezzo: " + price;
				break;

			case SystemLanguage.Russian:
				priceText.text = "Цена: " + price;
				break;

			case SystemLanguage.Chinese:
				// Unlike the other cases, the Chinese label has no colon, only a space before the
				// price.
				priceText.text = "價格 " + price;
				break;

			default:
				priceText.text = "Price: " + price;
				break;
		}
		// Copying after the switch gives both labels identical text whichever branch ran.
		pricePromoText.text = priceText.text;
	}

	/// <summary>
	/// Fills the prefix, the suffix and the package-to-title table for the current system language.
	/// The Dutch, German, Portuguese and default cases use a non-empty prefix, and their titles sit
	/// between the two parts. The Spanish, French, Italian, Russian and Chinese cases use an empty
	/// prefix, with titles that end in their own separator.
	/// </summary>
	private void LoadOtherAppTitles()
	{
		// Dictionary.Add throws on a duplicate key. Clearing first lets a second call, or a second
		// instance's Awake, rebuild the static table without an exception.
		OtherAppTitles.Clear();
		// Not every branch registers the same package ids. Ids missing from the active language
		// get the generic text in GetOtherAppPromoText.
		switch (Application.systemLanguage )
		{
			case SystemLanguage.Dutch:
			firstPartOffPromoText = "Onze gratis";
			lastPartOffPromoText = "kleurplaten app.";
			OtherAppTitles.Add("com.coloring.horse", "paarden");
			OtherAppTitles.Add("com.color.cars", "auto");
			OtherAppTitles.Add("com.coloring.kids", "kinder");
			OtherAppTitles.Add("com.coloring.girls", "meiden");
			OtherAppTitles.Add("com.coloring.girlsfree", "meiden");
			OtherAppTitles.Add("com.kids.club", "dieren");
			OtherAppTitles.Add("com.coloring.dinosaur", "Dino");
			OtherAppTitles.Add("com.coloring.fishdolphins", "dolfijnen");
			OtherAppTitles.Add("com.coloring.football", "voetbal");
			OtherAppTitles.Add("com.coloring.halloween", "Halloween");
			OtherAppTitles.Add("com.coloring.mermaids", "zeemeerminnen");
			OtherAppTitles.Add("com.coloring.planes", "vliegtuigen");
			OtherAppTitles.Add("com.princess.coloring", "prinsessen");
			OtherAppTitles.Add("com.coloring.trains", "treinen");
			OtherAppTitles.Add("com.coloring.love", "Valentijn");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala");
			OtherAppTitles.Add("com.colortime.animalmandala", "Dieren Mandala");
			OtherAppTitles.Add("com.colortime.flowermandala", "Bloemen Mandala");
			break;
			case SystemLanguage.German:
			firstPartOffPromoText = "Unseren freien";
			lastPartOffPromoText = "zeichen app.";
			OtherAppTitles.Add("com.coloring.horse", "Pferde");
			OtherAppTitles.Add("com.color.cars", "Auto");
			OtherAppTitles.Add("com.kids.club", "Tieren");
			OtherAppTitles.Add("com.coloring.kids", "Kinder");
			OtherAppTitles.Add("com.coloring.girls", "Mädchen");
			OtherAppTitles.Add("com.coloring.girlsfree", "Mädchen");
			OtherAppTitles.Add("com.coloring.dinosaur", "Dino");
			OtherAppTitles.Add("com.coloring.fishdolphins", "Delfine");
			OtherAppTitles.Add("com.coloring.football", "Fußball");
			OtherAppTitles.Add("com.coloring.halloween", "Halloween");
			OtherAppTitles.Add("com.coloring.mermaids", "Meerjungfrauen");
			OtherAppTitles.Add("com.coloring.planes", "Flugzeuge");
			OtherAppTitles.Add("com.princess.coloring", "Prinzessin");
			OtherAppTitles.Add("com.coloring.trains", "Züge");
			OtherAppTitles.Add("com.coloring.love", "Liebe");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala");
			OtherAppTitles.Add("com.colortime.animalmandala", "Tiere Mandala");
			OtherAppTitles.Add("com.colortime.flowermandala", "Blumen Mandala");
			break;
			case SystemLanguage.Portuguese:
			firstPartOffPromoText = "Nosso ";
			lastPartOffPromoText = "livro de colorir livre.";
			OtherAppTitles.Add("com.coloring.horse", "Cavalos");
			OtherAppTitles.Add("com.color.cars", "Carros");
			OtherAppTitles.Add("com.kids.club", "Animais");
			OtherAppTitles.Add("com.coloring.girls", "meninas");
			OtherAppTitles.Add("com.coloring.girlsfree", "meninas");
			OtherAppTitles.Add("com.coloring.dinosaur", "Dinossauro");
			OtherAppTitles.Add("com.coloring.fishdolphins", "Golfinhos");
			OtherAppTitles.Add("com.coloring.football", "Futebol");
			OtherAppTitles.Add("com.coloring.halloween", "Halloween");
			OtherAppTitles.Add("com.coloring.mermaids", "Sereias");
			OtherAppTitles.Add("com.coloring.planes", "Aviões");
			OtherAppTitles.Add("com.princess.coloring", "Princesa");
			OtherAppTitles.Add("com.coloring.trains", "Trens");
			OtherAppTitles.Add("com.coloring.love", "Namorados");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala");
			OtherAppTitles.Add("com.colortime.animalmandala", "Animais Mandala");
			OtherAppTitles.Add("com.colortime.flowermandala", "Floral Mandala");
			break;
			case SystemLanguage.Spanish:
			// With the prefix empty, GetOtherAppPromoText returns title, space, suffix. For
			// example, "com.coloring.horse" becomes "Caballos: Nuestra app para colorear gratis.".
			firstPartOffPromoText = string.Empty;
			lastPartOffPromoText = "Nuestra app para colorear gratis.";
			OtherAppTitles.Add("com.coloring.horse", "Caballos:");
			OtherAppTitles.Add("com.color.cars", "Carros:");
			OtherAppTitles.Add("com.kids.club", "Animales:");
			OtherAppTitles.Add("com.coloring.dinosaur", "Dinosaurios:");
			OtherAppTitles.Add("com.coloring.fishdolphins", "Delfines:");
			OtherAppTitles.Add("com.coloring.football", "Fútbol:");
			OtherAppTitles.Add("com.coloring.halloween", "Halloween:");
			OtherAppTitles.Add("com.coloring.mermaids", "Sirenas:");
			OtherAppTitles.Add("com.coloring.planes", "Aviones:");
			OtherAppTitles.Add("com.princess.coloring", "Princesa:");
			OtherAppTitles.Add("com.coloring.trains", "Trenes:");
			OtherAppTitles.Add("com.coloring.love", "Valentín:");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala:");
			OtherAppTitles.Add("com.colortime.animalmandala", "Animales Mandala:");
			OtherAppTitles.Add("com.colortime.flowermandala", "Flores Mandala:");
			break;
			case SystemLanguage.French:
			firstPartOffPromoText = string.Empty;
			lastPartOffPromoText = "Notre jeu de coloriage gratuit.";
			OtherAppTitles.Add("com.coloring.horse", "Chevaux:");
			OtherAppTitles.Add("com.color.cars", "Voitures:");
			OtherAppTitles.Add("com.kids.club", "Animaux:");
			OtherAppTitles.Add("com.coloring.dinosaur", "Dinosaures:");
			OtherAppTitles.Add("com.coloring.fishdolphins", "Dauphins:");
			OtherAppTitles.Add("com.coloring.football", "Football:");
			OtherAppTitles.Add("com.coloring.halloween", "Halloween:");
			OtherAppTitles.Add("com.coloring.mermaids", "Sirènes:");
			OtherAppTitles.Add("com.coloring.planes", "Avions:");
			OtherAppTitles.Add("com.princess.coloring", "Princesse:");
			OtherAppTitles.Add("com.coloring.trains", "Trains:");
			OtherAppTitles.Add("com.coloring.love", "Valentin:");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala:");
			OtherAppTitles.Add("com.colortime.animalmandala", "Animaux Mandala:");
			OtherAppTitles.Add("com.colortime.flowermandala", "Fleurs Mandala:");
			break;
			case SystemLanguage.Italian:
			firstPartOffPromoText = string.Empty;
			lastPartOffPromoText = "Nostro gioco da colorare gratis.";
			OtherAppTitles.Add("com.coloring.horse", "Cavalli:");
			OtherAppTitles.Add("com.color.cars", "Automobili:");
			OtherAppTitles.Add("com.kids.club", "Animali:");
			OtherAppTitles.Add("com.coloring.dinosaur", "Dinosauri:");
			OtherAppTitles.Add("com.coloring.fishdolphins", "Delfini:");
			OtherAppTitles.Add("com.coloring.football", "Calcio:");
			OtherAppTitles.Add("com.coloring.halloween", "Halloween:");
			OtherAppTitles.Add("com.coloring.mermaids", "Sirene:");
			OtherAppTitles.Add("com.coloring.planes", "Aeroplani:");
			OtherAppTitles.Add("com.princess.coloring", "Principessa:");
			OtherAppTitles.Add("com.coloring.trains", "Treni:");
			OtherAppTitles.Add("com.coloring.love", "Amore:");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala: ");
			OtherAppTitles.Add("com.colortime.animalmandala", "Animali Mandala:");
			OtherAppTitles.Add("com.colortime.flowermandala", "Fiori Mandala:");
			break;
			// This branch and the Chinese one register no mandala ids, so those packages get only
			// the generic suffix line.
			case SystemLanguage.Russian:
			firstPartOffPromoText = string.Empty;
			lastPartOffPromoText = "Наш бесплатный окраска приложение.";
			OtherAppTitles.Add("com.coloring.horse", "Лошади: ");
			OtherAppTitles.Add("com.color.cars", "автомобилей: ");
			OtherAppTitles.Add("com.kids.club", "животные:");
			OtherAppTitles.Add("com.coloring.dinosaur", "Динозавры:");
			OtherAppTitles.Add("com.coloring.fishdolphins", "дельфины:");
			OtherAppTitles.Add("com.coloring.football", "футбол:");
			OtherAppTitles.Add("com.coloring.halloween", "Хэллоуин:");
			OtherAppTitles.Add("com.coloring.mermaids", "Русалки:");
			OtherAppTitles.Add("com.coloring.planes", "Самолеты:");
			OtherAppTitles.Add("com.princess.coloring", "Принцессы:");
			OtherAppTitles.Add("com.coloring.trains", "Поезда:");
			OtherAppTitles.Add("com.coloring.love", "Люблю:");
			break;
			case SystemLanguage.Chinese:
			firstPartOffPromoText = string.Empty;
			lastPartOffPromoText = "我们的免费着色应用程序。";
			OtherAppTitles.Add("com.coloring.horse", "马 -");
			OtherAppTitles.Add("com.color.cars", "汽车 -");
			OtherAppTitles.Add("com.kids.club", "动物:");
			OtherAppTitles.Add("com.coloring.dinosaur", "恐龙 -");
			OtherAppTitles.Add("com.coloring.fishdolphins", "海豚 -");
			OtherAppTitles.Add("com.coloring.football", "足球 -");
			OtherAppTitles.Add("com.coloring.halloween", "万圣节 -:");
			OtherAppTitles.Add("com.coloring.mermaids", "美人鱼 -");
			OtherAppTitles.Add("com.coloring.planes", "飞机 -");
			OtherAppTitles.Add("com.princess.coloring", "公主 -");
			OtherAppTitles.Add("com.coloring.trains", "火车 -");
			OtherAppTitles.Add("com.coloring.love", "喜欢 -");
			break;

			// English and every unlisted language. For example, "com.coloring.trains" yields "Our
			// free trains coloring game.".
			default:
			firstPartOffPromoText = "Our free";
			lastPartOffPromoText = "coloring game.";
			OtherAppTitles.Add("com.coloring.horse","horses");
			OtherAppTitles.Add("com.color.cars","cars");
			OtherAppTitles.Add("com.coloring.girls","girls");
			OtherAppTitles.Add("com.coloring.girlsfree","girls");
			OtherAppTitles.Add("com.kids.club","animal");
			OtherAppTitles.Add("com.coloring.dinosaur","dinosaur");
			OtherAppTitles.Add("com.coloring.fishdolphins","dolphin");
			OtherAppTitles.Add("com.coloring.football","soccer");
			OtherAppTitles.Add("com.coloring.halloween","halloween");
			OtherAppTitles.Add("com.coloring.mermaids","mermaids");
			OtherAppTitles.Add("com.coloring.planes","planes");
			OtherAppTitles.Add("com.princess.coloring","princess");
			OtherAppTitles.Add("com.coloring.trains","trains");
			OtherAppTitles.Add("com.coloring.love", "Valentines");
			OtherAppTitles.Add("com.colortime.mandala", "Mandala");
			OtherAppTitles.Add("com.colortime.animalmandala", "Animal Mandala:");
			OtherAppTitles.Add("com.colortime.flowermandala", "Flower Mandala:");
			break;
		}
	}

	/// <summary>
	/// Builds one promo line for another app. It is static, but it reads state that only
	/// LoadOtherAppTitles fills, so before this component's Awake it sees an empty table and null
	/// parts.
	/// </summary>
	public static string GetOtherAppPromoText(string packageName)
	{
		// Known id: the title goes between the prefix and the suffix. For example, Dutch
		// "com.coloring.horse" gives "Onze gratis" + " " + "paarden" + " " + "kleurplaten app.",
		// that is "Onze gratis paarden kleurplaten app.".
		if (OtherAppTitles.ContainsKey(packageName))
		{
			// The empty-prefix languages skip the prefix and its separator, which avoids a leading
			// space.
			if (firstPartOffPromoText == string.Empty)
				return OtherAppTitles[packageName] + " " + lastPartOffPromoText;
			
			// Joins with single spaces. Any spacing already inside the parts is kept as it is.
			return  firstPartOffPromoText + " " + OtherAppTitles[packageName] + " " + lastPartOffPromoText;
		}
		else
		{
			// Unknown id: the prefix is followed directly by the suffix. For example, the default
			// branch gives "Our free coloring game.". With an empty prefix, the result is the
			// suffix alone.
			string firstPart = firstPartOffPromoText;
			if (firstPart != string.Empty)
				firstPart += " ";
			
			// If Awake never filled the parts, both are null. Null is not equal to string.Empty,
			// so firstPart becomes " ", and the result is a single space.
			return firstPart + lastPartOffPromoText;
		}
	}
}
