/*
 * Formats a decimal number string for display, with '.' between thousands and ',' before decimals.
 * An integer part of up to six digits gets a thousands dot and at most two truncated fraction
 * digits. Longer integer parts are cut to about three significant figures by ConvertNumber and
 * given a suffix that changes every three digits. A leading minus is stripped first and put back
 * at the end.
 */
using UnityEngine;
using ScottGarland;

public static class NumberModifier {

    public static string ModifyNumber(string input, bool isFloor) {
        bool isNegative = false;
        // Empty input throws here. A leading minus is removed so the digit counts below ignore it.
        if (input[0].ToString() == "-")
        {
            isNegative = true;
            input = input.Substring(1);
        }
        string[] parts = input.Split('.');
        string number = parts[0];
        string theReturn = string.Empty;

        // Each branch drops digits in steps of three. Beyond 63 digits the threshold stays at 60,
        // so the part before the comma keeps growing: for example, 70 digits leave 7.
        if (number.Length > 63)
        {
            theReturn = ConvertNumber(number, isFloor, 60);
            theReturn += "VT";
        }
        else if (number.Length > 60)
        {
            theReturn = ConvertNumber(number, isFloor, 57);
            theReturn += "ND";
        }
        else if (number.Length > 57)
        {
            theReturn = ConvertNumber(number, isFloor, 54);
            theReturn += "OD";
        }
        else if (number.Length > 54)
        {
            theReturn = ConvertNumber(number, isFloor, 51);
            theReturn += "SD";
        }
        else if (number.Length > 51)
        {
            theReturn = ConvertNumber(number, isFloor, 48);
            theReturn += "PD";
        }
        else if (number.Length > 48)
        {
            theReturn = ConvertNumber(number, isFloor, 45);
            theReturn += "QND";
        }
        else if (number.Length > 45)
        {
            theReturn = ConvertNumber(number, isFloor, 42);
            theReturn += "QD";
        }
        else if (number.Length > 42)
        {
            theReturn = ConvertNumber(number, isFloor, 39);
            theReturn += "TD";
        }
        else if (number.Length > 39)
        {
            theReturn = ConvertNumber(number, isFloor, 36);
            theReturn += "DD";
        }
        else if (number.Length > 36)
        {
            theReturn = ConvertNumber(number, isFloor, 33);
            theReturn += "UD";
        }
        else if (number.Length > 33)
        {
            theReturn = ConvertNumber(number, isFloor, 30);
            theReturn += "D";
        }
        else if (number.Length > 30)
        {
            theReturn = ConvertNumber(number, isFloor, 27);
            theReturn += "NT";
        }
        else if (number.Length > 27)
        {
            theReturn = ConvertNumber(number, isFloor, 24);
            theReturn += "OT";
        }
        else if (number.Length > 24)
        {
            theReturn = ConvertNumber(number, isFloor, 21);
            theReturn += "ST";
        }
        else if (number.Length > 21)
        {
            theReturn = ConvertNumber(number, isFloor, 18);
            theReturn += "PT";
        }
        else if (number.Length > 18)
        {
            theReturn = ConvertNumber(number, isFloor, 15);
            theReturn += "QNT";
        }
        else if (number.Length > 15)
        {
            theReturn = ConvertNumber(number, isFloor, 12);
            theReturn += "QT";
        }
        else if (number.Length > 12)
        {
            theReturn = ConvertNumber(number, isFloor, 9);
            theReturn += "T";
        }
        else if (number.Length > 9)
        {
            theReturn = ConvertNumber(number, isFloor, 6);
            theReturn += "M";
        }
        else if (number.Length > 6)
        {
            theReturn = ConvertNumber(number, isFloor, 3);
            theReturn += "JT";
		}
		else
		{
			// Up to six digits, "1234.567" becomes "1.234,56" and "12.5" becomes "12,5". The
			// fraction is truncated to two digits whatever isFloor is.
			if (number.Length - 3 > 0)
			{
				number = number.Insert (number.Length - 3, ".");
				if (parts.Length > 1)
				{
					if (parts[1].Length > 2)
						number = number + "," + parts[1].Substring(0,2);
					else
						number = number + "," + parts[1];
				}
			} else if (parts.Length > 1)
			{
				if (parts[1].Length > 2)
					number = number + "," + parts[1].Substring(0,2);
				else
					number = number + "," + parts[1];
			}
			if (isNegative)
			{
				number = "-" + number;
			}
			return number;
		}
			
		if (isNegative)
		{
			theReturn = "-" + theReturn;
		}
		return theReturn;
	}

	/// <summary>
	/// Keeps the digits before the last threshold ones and uses the final kept digit to round up,
	/// unless isFloor is set. The rest is printed as a whole part plus up to two decimals, with
	/// trailing zero decimals dropped; callers always leave at least four digits. For example,
	/// "1234567" with threshold 3 keeps "1234", and the 4 rounds "123" up to "124", printed "1,24".
	/// With isFloor the result is "1,23". "1200000" gives "1,2" and "1000000" gives "1".
	/// </summary>
	static string ConvertNumber(string number, bool isFloor, int threshold)
	{
		string theReturn = string.Empty;
		number = number.Substring(0, number.Length - threshold);
		int decimalNumber;
		decimalNumber = int.Parse(number[number.Length - 1].ToString());

		BigInteger rounded = new BigInteger(number.Substring(0, number.Length - 1));
		if (decimalNumber != 0 && !isFloor)
		{
			// Rounding up can add a digit: "9999999" keeps "9999", and 999+1 = 1000 prints as
			// "10".
			rounded += 1;
		}

		number = rounded.ToString();
		// All but the last two digits of the rounded value form the whole part.
		theReturn = number.Substring(0, number.Length - 2);
		decimalNumber = int.Parse (number[number.Length - 1].ToString());
		if (decimalNumber == 0)
		{
			decimalNumber = int.Parse (number[number.Length - 2].ToString());
			if (decimalNumber != 0)
			{
				theReturn = theReturn + "," + number[number.Length - 2];
			}
		} else
		{
			theReturn = theReturn + "," + number[number.Length - 2] + number[number.Length - 1];
		}
		return theReturn;
	}
}
