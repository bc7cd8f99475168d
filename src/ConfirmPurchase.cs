using UnityEngine;

public class ConfirmPurchase : MonoBehaviour
{
    public static ConfirmPurchase instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Takes the price from the account and calls onPaid only when the account holds that much of
    /// the chosen currency; otherwise nothing changes and onPaid is not called.
    /// </summary>
    public void HandlePayment(int price, bool withSoft, System.Action onPaid)
    {
        var account = Account.instance;
        var held = withSoft ? account.SoftCurrency : account.HardCurrency;
        if (held < price)
        {
            Debug.Log("Not enough " + (withSoft ? "soft" : "hard") + " currency: " + price + " needed, " + held + " held");
            return;
        }
        if (withSoft)
        {
            account.SoftCurrency -= price;
        }
        else
        {
            account.HardCurrency -= price;
        }
        onPaid();
    }
}
