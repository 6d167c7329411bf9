/// <summary>
/// Callback signature that hands subscribers the SKU identifier string of the purchased package.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);
