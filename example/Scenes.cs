using UnityEngine;

/// <summary>One builder per scene the scripts load or the start opens.</summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("BrickBreaker", BrickBreakerScene.Build);
        Engine.RegisterScene("GameBbl", BubbleScene.Build);
        Engine.RegisterScene("Map", MapScene.Build);
        Engine.RegisterScene("GameBblBot", BubbleScene.BuildBot);
        Engine.RegisterScene("GameBlockBlast", BlockBlastScene.Build);
        Engine.RegisterScene("LevelBuilder", LevelBuilderScene.Build);
    }
}
