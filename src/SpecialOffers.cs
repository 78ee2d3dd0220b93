using UnityEngine;
using System.Collections;
using System.Collections.Generic;

static class SpecialOffers {
    static char lineSeperater = '\n'; // It defines line seperate character
    static char fieldSeperator = ';';

	/// <summary>
	/// Loads the "Offers" text asset from Resources. The first line is skipped as a header, as are
	/// empty lines, and each other line must be "level;text".
	/// </summary>
	public static List<Hashtable> readOffers() {

        List<Hashtable> ret = new List<Hashtable>();

        TextAsset offersInRes = (TextAsset) Resources.Load ("Offers", typeof(TextAsset));
        
        string[] records = offersInRes.text.Split(lineSeperater);

        int iRec = 0;
        foreach (string record in records) {
	        if (iRec>0 && record.Trim().Length > 0) {
		        string[] fields = record.Split(fieldSeperator);
		        Hashtable item = new Hashtable();
		        // The level field must parse as an int, or int.Parse throws. Fields after the
		        // second are ignored.
		        item.Add("OfferLvl", int.Parse(fields[0]));
		        item.Add("OfferStr", fields[1]);

				ret.Add (item);
	        }
	        iRec++;
        }
         return ret;
	}
}
