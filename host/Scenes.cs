using System;
using System.Collections.Generic;
using UnityEngine;

// The game's build settings: the scene list, each scene built in code as its scene file would hold it.
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterResource("Prefabs/Cell", Prefabs.Cell());
        Engine.Scenes.Clear();
        Engine.Scenes.AddRange(new Action[] { MainMenu, RaceScenes.BuildLoading, RaceScenes.BuildRace, RaceScenes.BuildRace, RaceEnd.Jump, Garage, ToolsScene.Create });
    }

    // Scene 0: the main menu.
    static void MainMenu()
    {
        MenuScene.Create(Configs());
    }

    // Scene 5: the state-machine garage.
    static void Garage()
    {
        GarageScene.Create(Configs());
    }

    // XGameConfigs (the scene's _Global object): the car prefabs, one garage and one race prefab for each car
    // of the car table, the flares and the effects.
    public static XGameConfigs Configs()
    {
        XGameConfigs configs = Build.Obj("_Global").AddComponent<XGameConfigs>();
        var cars = new List<DataCar>();
        foreach (DataCar car in DataLoader.GetCarDatas())
            cars.Add(new DataCar { index = car.index, carCode = car.carCode, standard = Prefabs.Car(car.carCode), lowpoly = RaceScenes.CarPrefab(car.carCode), JumpCar = RaceEnd.JumpCar(car.carCode) });
        configs.cars = cars.ToArray();
        configs.flareGarageFront = new Flare { name = "flareGarageFront" };
        configs.flareGarageRear = new Flare { name = "flareGarageRear" };
        configs.flareSceneRear = new Flare { name = "flareSceneRear" };
        RaceScenes.Effects(configs);
        return configs;
    }
}
