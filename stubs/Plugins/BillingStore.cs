// Stand-in for the platform billing store: products and prices from products.json; a purchase answers CANCELLED (unpaid) unless a test has told it to pay.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class BillingStore
{
	public enum Result
	{
		SUCCESSFUL,
		CANCELLED
	}

	private class Product
	{
		public string price { get; set; }
		public string currency { get; set; }
	}

	private static Dictionary<string, Product> products;
	private static Result answer = Result.CANCELLED;

	private static Product Find(string productId)
	{
		if (products == null)
			products = JsonConvert.DeserializeObject<Dictionary<string, Product>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "products.json")));
		Product product;
		products.TryGetValue(productId, out product);
		return product;
	}

	/// <summary>The price of a product as the store shows it, without currency; null for an unknown product.</summary>
	public static string GetPrice(string productId)
	{
		Product product = Find(productId);
		return product == null ? null : product.price;
	}

	public static string GetCurrencySymbol(string productId)
	{
		Product product = Find(productId);
		return product == null ? null : product.currency;
	}

	/// <summary>Starts a purchase: false for an unknown product; else done(productId, result) on the next frame.</summary>
	public static bool Purchase(string productId, Action<string, Result> done)
	{
		if (Find(productId) == null)
			return false;
		Result result = answer;
		Debug.Log("[billing] purchase " + productId + " for " + GetPrice(productId) + GetCurrencySymbol(productId) + ": " + result);
		PluginCallbacks.NextFrame(delegate { done(productId, result); });
		return true;
	}

	/// <summary>For tests only: whether the purchases from now on are paid.</summary>
	public static void PayNextPurchases(bool paid)
	{
		answer = paid ? Result.SUCCESSFUL : Result.CANCELLED;
	}
}
