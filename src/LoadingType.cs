/// <summary>
/// Which loading graphic shows: Circle, the default value, or Icon.
/// </summary>
public enum LoadingType
{
    Circle,
    Icon,
}
