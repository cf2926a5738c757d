using UnityEngine;

public static class Utils {

    /// <summary>
    /// Only the x component is printed, always with four decimals; the decimals argument is not
    /// read.
    /// </summary>
    public static string Vetor3GetStringDecimals(Vector3 v, int decimals)
    {
        return "("+v.x.ToString("0.0000")+")";
    }


    //Returns numbers of occurences of "cha" in string "str"
    public static int CharCount(string str, char cha)
    {
        int count = 0;

        // Counts exact char matches; an empty string gives 0 and a null string throws.
        foreach (char i in str)
        {
            if (i == cha)
            {
                count++;
            }
        }

        return count;
    }

}
