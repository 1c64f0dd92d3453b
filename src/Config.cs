/// <summary>
/// Holds a single public integer; the attribute marks the class as serializable.
/// </summary>
[System.Serializable]
public class Config
{
    public int id;
}
