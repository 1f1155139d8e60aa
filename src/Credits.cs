using System;
using System.Collections.Generic;
using System.Linq;

namespace MMP1_Obnolia
{
    /// <summary>
    /// Class to store credit information of the game resources
    /// </summary>
    class Credits
    {
        //Art names and authors with their page/profile URI | Type (resource name, (artist name, artists website) )
        private readonly SortedDictionary<string, (string, string)> artCreditInfos;
        /// <summary>
        /// Same shape as artCreditInfos: the key is the resource name, Item1 the author and Item2
        /// the author page.
        /// </summary>
        private readonly SortedDictionary<string, (string, string)> musicCreditInfos;
        private readonly SortedDictionary<string, (string, string)> fontCreditInfos;

        /// <summary>
        /// Initializes the dictionaries for the credit information of used resources
        /// </summary>
        internal Credits()
        {
            // SortedDictionary orders entries by key, so each section lists alphabetically rather
            // than in the order they were added.
            this.artCreditInfos = new SortedDictionary<string, (string, string)>();
            this.fontCreditInfos = new SortedDictionary<string, (string, string)>();
            this.musicCreditInfos = new SortedDictionary<string, (string, string)>();
            // Filled once at construction; Add throws ArgumentException on a duplicate key, so a
            // repeated resource name stops construction.
            this.FillCreditDictionaries();
        }

        /// <summary>
        /// Populates the hash tables with their credit information | No key duplicates are allowed
        /// </summary>
        private void FillCreditDictionaries()
        {
            //ART:
            this.artCreditInfos.Add("Knight Assets", ("Pixel Smith", "pixelsmith.example"));   //Asset resource, author, author page
            this.artCreditInfos.Add("Enemy Assets", ("Mara Quill", "maraquill.example"));    //Asset resource, author, author page
            this.artCreditInfos.Add("Background Art", ("Rowan Vale", "rowanvale.example"));  //Asset resource, author, author page

            //FONT:
            this.fontCreditInfos.Add("\"Atreyu\"", ("Tobin Hart", "tobinhart.example"));
            // Keys include the quote characters, and since every key starts with the same quote,
            // sorting still follows the title.
            this.fontCreditInfos.Add("\"Frostbite\"", ("Nora Penn", "norapenn.example"));
            this.fontCreditInfos.Add("\"WarPriest\"", ("Elias Crane", "eliascrane.example"));

            //MUSIC:
            this.musicCreditInfos.Add("\"Death Is Just Another Path\"", ("Sven Rook", "svenrook.example"));
            this.musicCreditInfos.Add("\"Boss Battle #2 [Symphonic Metal]\"", ("Lio Marsh", "liomarsh.example"));
            this.musicCreditInfos.Add("\"At What Cost\"", ("Ivo Dunn", "ivodunn.example"));
            this.musicCreditInfos.Add("\"Can't Stop Winning\"", ("Kai Morrow", "kaimorrow.example"));
        }

        public override string ToString()
        {
            //Creates a string from the dictionaries and formats it into string representation
            string creditInfo = "Fachhochschule Salzburg\nStudiengang: MultiMediaTechnology\nZweck: MultiMediaProjekt 1\n\n";

            //FORMATTING OF ARTS
            creditInfo += "ART:\n";
            // Sections are written as art, music, fonts regardless of field order, and within each
            // the entries come out sorted by key.
            foreach (KeyValuePair<string, (string, string)> kvp in this.artCreditInfos)
            {
                // Each line reads "resource by author (page)".
                creditInfo += string.Format("{0} by {1} ({2})\n", kvp.Key, kvp.Value.Item1, kvp.Value.Item2);
            }

            //FORMATTING OF MUSIC
            creditInfo += "\nMUSIC:\n";
            foreach (KeyValuePair<string, (string, string)> kvp in this.musicCreditInfos)
            {
                creditInfo += string.Format("{0} by {1} ({2})\n", kvp.Key, kvp.Value.Item1, kvp.Value.Item2);
            }

            //FORMATTING OF FONTS
            creditInfo += "\nFONTS:\n";
            foreach (KeyValuePair<string, (string, string)> kvp in this.fontCreditInfos)
            {
                creditInfo += string.Format("{0} by {1} ({2})\n", kvp.Key, kvp.Value.Item1, kvp.Value.Item2);
            }

            //FORMATTING OF PROGRAMMING
            creditInfo += "\nUI and Programming by Jamie Doe";

            return creditInfo;
        }
    }
}
