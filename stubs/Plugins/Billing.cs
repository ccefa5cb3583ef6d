// Stands in for the Google Play billing plugin. Billing is a store service, so the stand-in knows no
// product listing and answers every purchase unpaid. Only a test's own call (MarkPaid, visible to the
// test assembly alone) makes the store hold a paid purchase of a product, until it is consumed.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public class BillingProduct
{
	public string productId, title, description, price;
}

public class BillingPurchase
{
	public string productId, originalJson, signature;
}

public static class Billing
{
	private static readonly List<string> paid = new List<string>();

	internal static void MarkPaid(string productId)
	{
		if (!paid.Contains(productId))
			paid.Add(productId);
	}

	public static void QueryProducts(string[] productIds, Action<List<BillingProduct>> done)
	{
		done(new List<BillingProduct>());
	}

	public static void Purchase(string productId, Action<BillingPurchase> purchased, Action<string> failed)
	{
		if (paid.Contains(productId))
			purchased(Held(productId));
		else
			failed("Payment declined");
	}

	public static void Consume(string productId)
	{
		paid.Remove(productId);
	}

	// The purchases the store still holds: paid and not consumed.
	public static void QueryPurchases(Action<List<BillingPurchase>> done)
	{
		done(paid.ConvertAll(Held));
	}

	// No signing key here: the signature is empty.
	private static BillingPurchase Held(string productId)
	{
		return new BillingPurchase { productId = productId, originalJson = "{\"productId\":\"" + productId + "\"}", signature = "" };
	}
}
