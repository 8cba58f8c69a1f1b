// Stand-in for the Muneris SDK's VirtualStore (billing service; not on this machine): answers unpaid a frame after each
// request unless a test sets Paid.
using System;
using System.Collections.Generic;

namespace Muneris.VirtualStore
{
	public class Product
	{
		public string ProductId;
	}

	public class ProductPackageBundle
	{
		public Product Product;
	}

	public class ProductPackage
	{
		public List<ProductPackageBundle> ProductPackageBundles = new List<ProductPackageBundle>();
	}

	public class ProductMessage
	{
		public List<ProductPackageBundle> ProductPackageBundles = new List<ProductPackageBundle>();
	}

	public class VirtualStoreException : Exception
	{
		public VirtualStoreException(string message) : base(message)
		{
		}
	}

	public interface IVirtualStoreCallback : IMunerisCallback
	{
		void OnProductsQuery(List<Product> products, VirtualStoreException exception);
		void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception);
	}

	public interface IPurchaseStatusCallback : IMunerisCallback
	{
		void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception);
		void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception);
		void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception);
	}

	public interface IProductMessageCallback : IMunerisCallback
	{
		void OnProductMessageReceive(ProductMessage productMessage);
	}

	public static class VirtualStore
	{
		// Package id -> product ids; the start fills "premiumpack1" -> { "premium_unlock" }.
		public static readonly Dictionary<string, string[]> Catalogue = new Dictionary<string, string[]>();
		// False unless a test sets it: then the account has paid, purchases succeed and Restore answers the catalogue's packages.
		public static bool Paid;

		public static void Purchase(string packageId)
		{
			global::Muneris.Unity.MunerisRunner.Later(delegate
			{
				ProductPackage package = MakePackage(packageId);
				VirtualStoreException error = null;
				if (!Paid)
					error = new VirtualStoreException("No payment was made for " + packageId + ".");
				else if (!Catalogue.ContainsKey(packageId))
					error = new VirtualStoreException("Unknown package " + packageId + ".");
				foreach (IPurchaseStatusCallback callback in global::Muneris.Muneris.Find<IPurchaseStatusCallback>())
					callback.OnProductPackagePurchase(package, error);
				if (error != null)
					return;
				ProductMessage message = new ProductMessage();
				message.ProductPackageBundles.AddRange(package.ProductPackageBundles);
				foreach (IProductMessageCallback callback in global::Muneris.Muneris.Find<IProductMessageCallback>())
					callback.OnProductMessageReceive(message);
			});
		}

		public static void Restore()
		{
			global::Muneris.Unity.MunerisRunner.Later(delegate
			{
				List<ProductPackage> packages = new List<ProductPackage>();
				if (Paid)
					foreach (string id in Catalogue.Keys)
						packages.Add(MakePackage(id));
				foreach (IPurchaseStatusCallback callback in global::Muneris.Muneris.Find<IPurchaseStatusCallback>())
					callback.OnProductPackageRestore(packages, null);
			});
		}

		static ProductPackage MakePackage(string packageId)
		{
			ProductPackage package = new ProductPackage();
			string[] products;
			if (Catalogue.TryGetValue(packageId, out products))
				foreach (string id in products)
				{
					ProductPackageBundle bundle = new ProductPackageBundle();
					bundle.Product = new Product();
					bundle.Product.ProductId = id;
					package.ProductPackageBundles.Add(bundle);
				}
			return package;
		}

		// Clears the catalogue too: fill it again after calling Reset.
		public static void Reset()
		{
			Catalogue.Clear();
			Paid = false;
			global::Muneris.Unity.MunerisRunner.Clear();
		}
	}
}
