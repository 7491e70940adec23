/*
 * The heroes a player can choose, by hero id.
 */
public enum CharactorType
{
    BLADE_PANTHER = 1001,
    ROSA_FRY = 1002,
    SKULL_SAMURAI = 1003,
}
