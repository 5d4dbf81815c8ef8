// Part of the iOS StoreKit stand-in: the result of a restore.
public class IOSStoreKitRestoreResult : ISN_Result { }
