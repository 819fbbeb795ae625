/// <summary>
/// The data that TestDataScript holds; nothing reads it.
/// </summary>
public class Data
{
}
