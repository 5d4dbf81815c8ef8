// Part of the iOS StoreKit stand-in: an error.
public class ISN_Error {
    public int Code;
    public string Description;
}
