/// <summary>
/// Serializable plain data grouping a name with price, altPrice, gems and levelUnlock values.
/// </summary>
[System.Serializable]
public struct Item
{
    public string name;
    public int price;
    public int altPrice;
    public int gems;
    public int levelUnlock;
}
