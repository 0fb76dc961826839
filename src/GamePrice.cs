using System;
using System.Text;
using ScottGarland;

[Serializable]
public class GamePrice
{
    public BigInteger UpgradePrice = 5000;
    public long BasePrice = 5000;
    public float PriceMultiplier = 2.5f;

    public void CalculatePrice(int level)
    {
        // The multiplier is scaled by ten to an integer, so 2.5 becomes 25; precision beyond one
        // decimal is rounded away.
        long multiplierTimesTen = Convert.ToInt64(PriceMultiplier * 10);

        var divString = new StringBuilder("1");

        // For example, BasePrice 5000 at level 2 gives 5000*25*25/100 = 31250; the single division
        // at the end truncates only once.
        UpgradePrice = BasePrice;

        for (var i = 0; i < level; i++)
        {
            UpgradePrice *= multiplierTimesTen;
            divString.Append("0");
        }

        var divisor = new BigInteger(divString.ToString());
        UpgradePrice /= divisor;
    }
}
