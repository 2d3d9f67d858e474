// Names of PopupType and AdvertisingNetworks are parsed from settings strings.
public enum PopupType { none, Review, ReviewClean, NoAdsPromo, SpecificApp, FacebookShareApp, EbookPromo, OtherApps, NoAds, ClearDrawing, ColoringPageStore, ColoringPageStoreExplain, DeleteDrawingFromGallery, EbookSend, GetEmail, MysteryQuestion, Notification, ShareDrawing, ShareFromGallery, ZoomExplain }

public enum PromoMoment { AppStart, BackToCanvas, AppClose, InterstitialClose, BackFromOpenedAd }

// NoPurchase is the state before any purchase, under the name PopupManager reads.
public enum EbookPurchaseStatus { BaseState, NoPurchase = BaseState, PushedBuy, PaymentSucces, MailAdresCollected, EmailSent, BookDownloaded }

public enum AdvertisingNetworks { admob, applovin, chartboost, superawesomeinterstitial, superawesomevideo }

public enum sharingMethods { General, Facebook, Email, Twitter, Whatsapp }

public enum DrawingModes { draw, fill, erase, stamp }

public enum ExtendBarModes { color, line, stamp }

public enum UndoAction { create, createfillobject, changecolor, removestamp }

public enum ColoringPageTypes { CleanColoringPage, CleanClearPage, CleanMysteryPage, LoadedColoringPage, LoadedClearPage }
