/*
 * Starts the scene once per language case, with the phone set to that system language and a fixed
 * no-ads price, and compares four texts joined by | with the case string. The last case shows that
 * a language without texts of its own gets the English ones. Both price texts must read the same
 * in each language.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void EachLanguageCaseHasItsTextsAppNamePriceAndPromoTextAndTheRestEnglish()
    {
        // language: app name | rate text | price text | promo text of another app
        string[] cases =
        {
            "Dutch: Aankleed spel: Kleurplaten|Vind je dit een Leuke app?|Prijs: 1,99|Onze gratis paarden kleurplaten app.",
            "German: Anzieh Spiel: Malvorlagen|Nette app?|Preis: 1,99|Unseren freien Pferde zeichen app.",
            "French: Jeu d'habillage: Pages à colorier|Tu aimes cette app?|Prix: 1,99|Chevaux: Notre jeu de coloriage gratuit.",
            "Portuguese: Vestido de jogo: Páginas para colorir|Voce gosta deste aplicativo?|Preco: 1,99|Nosso  Cavalos livro de colorir livre.",
            "Spanish: Juego de vestir: Para colorear|¿Te gusta esta app?|Precio: 1,99|Caballos: Nuestra app para colorear gratis.",
            "Italian: Vestire gioco: Pagine da colorare|Ti piace questa app? |Prezzo: 1,99|Cavalli: Nostro gioco da colorare gratis.",
            "Russian: одеваются игры: раскраски|Понравилось приложение?|Цена: 1,99|Лошади:  Наш бесплатный окраска приложение.",
            "Chinese: 裝扮遊戲：著色頁|评价我们?|價格 1,99|马 - 我们的免费着色应用程序。",
            "English: Dress Up game: Coloring pages|Do you like this app?|Price: 1,99|Our free horses coloring game.",
            "Japanese: Dress Up game: Coloring pages|Do you like this app?|Price: 1,99|Our free horses coloring game.",
        };
        foreach (string c in cases)
        {
            // The text before the first colon is the SystemLanguage name, such as Dutch; only the
            // first colon is used because the app names may hold colons of their own.
            SystemLanguage language = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), c.Substring(0, c.IndexOf(':')));
            Game.Start(phone: () =>
            {
                Application.systemLanguage = language;
                Host.Prices["noads"] = "1,99";
            });
            // The order must match the cases: app name, rate question, price text, then the promo
            // text for another app's package.
            string seen = string.Join("|", SettingsTheme.AppName, Driver.Find("AskRateText").GetComponent<Text>().text,
                Driver.Find("PriceText").GetComponent<Text>().text, SettingsLocale.GetOtherAppPromoText("com.coloring.horse"));
            Assert.Equal(c, language + ": " + seen);
            Assert.Equal(Driver.Find("PriceText").GetComponent<Text>().text, Driver.Find("PricePromoText").GetComponent<Text>().text);
        }
        // an app without a title of its own
        Assert.Equal("Our free coloring game.", Driver.Find("SpecificAppText").GetComponent<Text>().text);
        // Game.Errors covers only the last start, since each Game.Start clears it.
        Assert.Equal("", Game.Errors);
    }
}
