// Stand-in for the Adbrix analytics plug-in (IgaworksUnityAOS), which can't be had here: nothing leaves
// the machine. Each reported purchase is printed and kept in Adbrix.reported, which a test can read.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
    public class IgaworksUnityPluginAOS
    {
        public class Adbrix
        {
            public enum Currency
            {
                KR_KRW
            }

            public static readonly List<string> reported = new List<string>();

            public static void purchase(string orderID, string productID, string productName, double price, int quantity, Currency currency, string category)
            {
                string report = string.Join(" ", orderID, productID, productName, price, quantity, currency, category);
                reported.Add(report);
                UnityEngine.Debug.Log("[adbrix] purchase " + report);
            }
        }
    }
}
