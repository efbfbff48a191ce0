/*
 * Buys a single artikul with the same item handling as ArtikulBuyCommand; the only difference is
 * the confirmation window it opens.
 */
using System;

class AllArtikulBuyCommands : ArtikulBuyCommand
{
    public AllArtikulBuyCommands(int artikul, int amount, BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
        AddArtikul(artikul, amount);
    }

    /// <summary>
    /// Registers itself on the shared parameters so the window knows which command to run.
    /// </summary>
    override protected void  ShowBuyDialog()
    {
        InfoWindowParameters.allBuyingWindowParameters.buyCommand = this;
        InfoWindow.Show(InfoWindowParameters.allBuyingWindowParameters);
    }
}
