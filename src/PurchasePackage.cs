/// <summary>
/// Declares a callback type that takes a single sku id string and returns nothing.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);
