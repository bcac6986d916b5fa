/// <summary>
/// An attribute whose constructor takes a type and discards it. It carries no data, so only its
/// presence matters.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type)
    {
    }

}
