/*
 * Orders artikuls ascending by storeSort for the shop's per-type lists.
 */
using UnityEngine;
using evbenia;
using player;

public class ShopArtikulSort : System.Collections.Generic.IComparer<ArtikulData>
{
	public int Compare(ArtikulData x, ArtikulData y)
	{
		return  x.storeSort.CompareTo(y.storeSort);
	}
}
