/*
 * Pairs a display label with an age in months and maps the months to one of six image names;
 * ChooseLevelTableModel holds a public list of such levels and the maximum age given to its
 * constructor.
 */
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class AgeLevel
    {
        public AgeLevel(string ageLabel, int months)
        {
            AgeLabel = ageLabel;
            Months = months;
        }

        public string AgeLabel { get; }

        public int Months { get; }

        public string ImageName
        {
            get
            {
                // Each range includes its lower bound, so 23 months gives "0_24months" and 24
                // gives "24_36months". Zero, negative values and anything from 72 up all end in
                // "72_96months".
                return 0 < Months && Months < 24 ? "0_24months" :
                      24 <= Months && Months < 36 ? "24_36months" :
                      36 <= Months && Months < 48 ? "36_48months" :
                      48 <= Months && Months < 60 ? "48_60months" :
                      60 <= Months && Months < 72 ? "60_72months" : "72_96months";
            }
        }
    }

    public class ChooseLevelTableModel
    {
        public List<AgeLevel> ageLevels;

        public ChooseLevelTableModel(int maxAge)
        {
            MaxAge = maxAge;
        }

        private int MaxAge { get; }
        private int MinAge { get; }
    }
}
