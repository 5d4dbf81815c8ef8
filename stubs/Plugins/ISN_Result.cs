// Part of the iOS StoreKit stand-in: the result of a call.
public class ISN_Result {
    public bool IsSucceeded;
    public ISN_Error Error;
}
