// Part of the Android billing stand-in: a product's details as the store lists them.
public class GoogleProductTemplate {
    public readonly string Title;
    public readonly string Description;
    public readonly string LocalizedPrice;

    public GoogleProductTemplate(string title, string description, string localizedPrice) {
        Title = title;
        Description = description;
        LocalizedPrice = localizedPrice;
    }
}
