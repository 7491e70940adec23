using Lockstep;
using UnityEngine;
using Xunit;

public class CharacterDataTests
{
    [Fact]
    public void EachHeroHasFiveLevelsFromItsDataAsset()
    {
        EngineLoop.Reset();
        CharacterManager heroes = ResourcesManager.GetCharacterManager();

        Assert.Same(heroes, CharacterManager.Instance);
        foreach (int id in new[] { 1001, 1002, 1003 })
        {
            Assert.Equal(5, heroes.GetMaxLevel(id));
            Assert.True(heroes.GetCharacter(id, 5).hp > heroes.GetCharacter(id, (int)Rank.Bronze).hp);
            Assert.Null(heroes.GetCharacter(id, 6));
        }
        Assert.Equal("Hero/Player/Pc_Rosa", heroes.GetCharacter(1002, 1).playerPrefab);
    }
}
