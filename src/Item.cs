/// <summary>
/// A skill, trait, treasure or pill. ItemRarity picks its colour in levelColor; value is a trait's strength.
/// </summary>
public class Item
{
    public string name;
    public int ItemRarity;
    public int value;
}
