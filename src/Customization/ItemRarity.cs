// The rarity of costumes, paint jobs, wheels and chest rewards; the order is the display order.
public enum ItemRarity
{
    DEFAULT,
    COMMON,
    RARE,
    ACHIEVEMENTS,
    LEGENDARY,
    PREMIUM
}
