/*
 * Aligns the wheel, suspension and chejia transforms of a car model (ToInstallCar) to match a
 * reference car chosen from TargetCar by the number in the model's name. Fix picks one of three
 * routines by the controller component the car carries: XCarController, JumpRaceCar, or neither,
 * which is handled as a garage car; the three kinds use different hierarchy paths. Each routine
 * checks that both cars share a rotation, then caches the reference parts in the shared Transform
 * fields. It then moves each part of the installed car so that its world offset from the car's
 * body equals the matching part's offset from the reference body. ToInstallCar and TargetCar must
 * be set before any call.
 */
using UnityEngine;
using System;

public class CarInstalling : MonoBehaviour {

    /// <summary>
    /// Reference cars, indexed by the number in ToInstallCar's name minus one; each entry is
    /// searched for direct children named by the TargetCar* strings.
    /// </summary>
    public GameObject[] TargetCar;

    /// <summary>
    /// Paths below are relative to ToInstallCar for the XCarController kind; for the front wheels
    /// the axis path is tried first and the wheel path only when no axis exists.
    /// </summary>
    private string SelfFLAxis = "car/Wheels/WheelFLAxis";
    private string SelfFRAxis = "car/Wheels/WheelFRAxis";

    private string SelfWheelFL = "car/Wheels/WheelFL";
    private string SelfWheelFR = "car/Wheels/WheelFR";
    private string SelfWheelRL = "car/Wheels/WheelRL";
    private string SelfWheelRR = "car/Wheels/WheelRR";

    private string SelfWheelSuspensionFL = "car/WheelSuspensions/SuspensionFL";
    private string SelfWheelSuspensionFR = "car/WheelSuspensions/SuspensionFR";
    private string SelfWheelSuspensionRL = "car/WheelSuspensions/SuspensionRL";
    private string SelfWheelSuspensionRR = "car/WheelSuspensions/SuspensionRR";

    private string SelfChejia = "car/Wheels/chejia";
    private string SelfBody = "car/body";
    private string PlayerDirt = "car/PlayerDirt";
    private string AIDirt = "car/AIDirt";
    /// <summary>
    /// Reference-car parts filled in by the Fix routines and shared between calls; after an angle
    /// mismatch they stay null from Clear rather than holding an earlier reference car's parts.
    /// </summary>
    private Transform Body;
    private Transform WheelFL;
    private Transform WheelFR;
    private Transform WheelRL;
    private Transform WheelRR;
    private Transform Chejia;

    /// <summary>
    /// Single names, so FindChild only matches direct children of the chosen TargetCar entry.
    /// </summary>
    private string TargetCarBody = "body";
    private string TargetCarChejia = "chejia";
    private string TargetCarFL = "FL";
    private string TargetCarFR = "FR";
    private string TargetCarRL = "RL";
    private string TargetCarRR = "RR";

    /// <summary>
    /// Paths inside a JumpRaceCar: its suspension parts sit under Suspension rather than
    /// car/WheelSuspensions, and its body is a direct child.
    /// </summary>
    private string JumpSelfWheelFL = "Wheels/WheelFL";
    private string JumpSelfWheelFR = "Wheels/WheelFR";
    private string JumpSelfWheelRL = "Wheels/WheelRL";
    private string JumpSelfWheelRR = "Wheels/WheelRR";

    private string JumpSelfWheelSuspensionFL = "Suspension/WheelFL";
    private string JumpSelfWheelSuspensionFR = "Suspension/WheelFR";
    private string JumpSelfWheelSuspensionRL = "Suspension/WheelRL";
    private string JumpSelfWheelSuspensionRR = "Suspension/WheelRR";

    private string JumpSelfChejia = "Wheels/chejia";
    private string JumpSelfBody = "body";

    /// <summary>
    /// Paths inside a garage car; no suspension or dirt paths are defined for this kind, so only
    /// wheels and the chejia are moved.
    /// </summary>
    private string GarageCarBody = "body";
    private string GarageCarWheelFL = "Wheels/WheelFL";
    private string GarageCarWheelFR = "Wheels/WheelFR";
    private string GarageCarWheelRL = "Wheels/WheelRL";
    private string GarageCarWheelRR = "Wheels/WheelRR";

    private string GarageCarCheJia = "chejia";
    /// <summary>
    /// The car whose parts are moved; it must be assigned before Fix or any Fix*Car routine is
    /// called.
    /// </summary>
    public GameObject ToInstallCar;

    public void Clear()
    {
        Body = null;
        WheelFL = null;
        WheelFR = null;
        WheelRL = null;
        WheelRR = null;
        Chejia = null;
    }

    public void FixNormalCar()
    {
        // Calling this directly on another kind of car only logs an error and changes nothing.
        if(!ToInstallCar.GetComponent<XCarController>())
        {
            Debug.LogError("Not A Normal Car");
            return;
        }

        // The number after the first 'y' in the name picks the reference, 1-based: a name ending
        // in "y3" uses TargetCar[2]. A name with no 'y' throws on nameParts[1], and a non-numeric tail
        // throws in int.Parse.
        string[] nameParts = ToInstallCar.name.Split(new char[] { 'y' });

        int carIndex = int.Parse(nameParts[1]);

        Clear();

        // A name number of 0, or one larger than TargetCar.Length, throws IndexOutOfRangeException
        // here.
        GameObject TargetCarObj = TargetCar[carIndex - 1];
        // Offsets are copied in world space, so both cars must face the same way: the squared
        // Euler difference must be at most 0.1, so 0.3 degrees on one axis (0.09) passes while 0.4
        // degrees (0.16) fails.
        if ((TargetCarObj.transform.eulerAngles - ToInstallCar.transform.eulerAngles).sqrMagnitude > 0.1f)
        {
            Debug.LogError("Angle Is Not Equal");
            return;
        }
        Body = TargetCarObj.transform.FindChild(TargetCarBody);
        WheelFL = TargetCarObj.transform.FindChild(TargetCarFL);
        WheelRL = TargetCarObj.transform.FindChild(TargetCarRL);
        WheelFR = TargetCarObj.transform.FindChild(TargetCarFR);
        WheelRR = TargetCarObj.transform.FindChild(TargetCarRR);
        Chejia = TargetCarObj.transform.FindChild(TargetCarChejia);

        // Anchor on the installed car: each part goes to CarBody plus the reference part's offset
        // from the reference body.
        Transform CarBody = ToInstallCar.transform.FindChild(SelfBody);

        // With the reference body at (0,0,0), its FL at (0.8,0.3,1.3) and CarBody at (10,0,5),
        // both the axis and the FL suspension go to (10.8,0.3,6.3); when an axis exists it is
        // moved instead of the wheel.
        if(ToInstallCar.transform.FindChild(SelfFLAxis) != null)
        {
            ToInstallCar.transform.FindChild(SelfFLAxis).position = CarBody.position - Body.position + WheelFL.position;
            // The suspension is looked up without a null check, so the matching suspension must
            // exist whenever the axis or wheel does, or this line throws.
            ToInstallCar.transform.FindChild(SelfWheelSuspensionFL).position = CarBody.position - Body.position + WheelFL.position;
        }
        else if(ToInstallCar.transform.FindChild(SelfWheelFL) != null)
        {
            ToInstallCar.transform.FindChild(SelfWheelFL).position = CarBody.position - Body.position + WheelFL.position;
            ToInstallCar.transform.FindChild(SelfWheelSuspensionFL).position = CarBody.position - Body.position + WheelFL.position;
        }



        if (ToInstallCar.transform.FindChild(SelfFRAxis) != null)
        {
            ToInstallCar.transform.FindChild(SelfFRAxis).position = CarBody.position - Body.position + WheelFR.position;
            ToInstallCar.transform.FindChild(SelfWheelSuspensionFR).position = CarBody.position - Body.position + WheelFR.position;
        }
        else if (ToInstallCar.transform.FindChild(SelfWheelFR) != null)
        {
            ToInstallCar.transform.FindChild(SelfWheelFR).position = CarBody.position - Body.position + WheelFR.position;
            ToInstallCar.transform.FindChild(SelfWheelSuspensionFR).position = CarBody.position - Body.position + WheelFR.position;
        }


        // Rear wheels have no axis variant, so only the wheel and its suspension are moved.
        if(ToInstallCar.transform.FindChild(SelfWheelRL) != null)
        {
            ToInstallCar.transform.FindChild(SelfWheelRL).position = CarBody.position - Body.position + WheelRL.position;
            ToInstallCar.transform.FindChild(SelfWheelSuspensionRL).position = CarBody.position - Body.position + WheelRL.position;
        }
        if(ToInstallCar.transform.FindChild(SelfWheelRR) != null)
        {
            ToInstallCar.transform.FindChild(SelfWheelRR).position = CarBody.position - Body.position + WheelRR.position;
            ToInstallCar.transform.FindChild(SelfWheelSuspensionRR).position = CarBody.position - Body.position + WheelRR.position;
        }

        // Same offset rule, using the reference car's chejia.
        if(ToInstallCar.transform.FindChild(SelfChejia) != null)
        {
            ToInstallCar.transform.FindChild(SelfChejia).position = CarBody.position - Body.position + Chejia.position;
        }


        // Runs after the suspensions are moved so the dirt follows their new positions; the first
        // two children go below the rear suspensions by half the reference wheel mesh's height, so
        // a mesh 0.7 tall puts them 0.35 lower. Mesh bounds are in mesh space, so the reference
        // wheel's scale is not applied.
        if(ToInstallCar.transform.FindChild(PlayerDirt) != null)
        {
            ToInstallCar.transform.FindChild(PlayerDirt).GetChild(0).position = ToInstallCar.transform.FindChild(SelfWheelSuspensionRL).position - WheelRL.GetComponent<MeshFilter>().mesh.bounds.size.y / 2 * Vector3.up;
            ToInstallCar.transform.FindChild(PlayerDirt).GetChild(1).position = ToInstallCar.transform.FindChild(SelfWheelSuspensionRR).position - WheelRR.GetComponent<MeshFilter>().mesh.bounds.size.y / 2 * Vector3.up;
        }
        // AIDirt gets the same placement as PlayerDirt; each is handled only when present.
        if(ToInstallCar.transform.FindChild(AIDirt) != null)
        {
            ToInstallCar.transform.FindChild(AIDirt).GetChild(0).position = ToInstallCar.transform.FindChild(SelfWheelSuspensionRL).position - WheelRL.GetComponent<MeshFilter>().mesh.bounds.size.y / 2 * Vector3.up;
            ToInstallCar.transform.FindChild(AIDirt).GetChild(1).position = ToInstallCar.transform.FindChild(SelfWheelSuspensionRR).position - WheelRR.GetComponent<MeshFilter>().mesh.bounds.size.y / 2 * Vector3.up;
        }

    }

    /// <summary>
    /// Same alignment as FixNormalCar for a JumpRaceCar, without axis variants or dirt; each
    /// suspension moves only when its wheel exists.
    /// </summary>
    public void FixJumpCar()
    {
        if (!ToInstallCar.GetComponent<JumpRaceCar>())
        {
            Debug.LogError("Not A Jump Car");
            return;
        }

        // Same 'y'-number rule as FixNormalCar picks the reference car.
        string[] nameParts = ToInstallCar.name.Split(new char[] { 'y' });

        int carIndex = int.Parse(nameParts[1]);

        Clear();

        GameObject TargetCarObj = TargetCar[carIndex - 1];

        // Same rotation tolerance as FixNormalCar.
        if ((TargetCarObj.transform.eulerAngles - ToInstallCar.transform.eulerAngles).sqrMagnitude > 0.1f)
        {
            Debug.LogError("Angle Is Not Equal");
            return;
        }

        Body = TargetCarObj.transform.FindChild(TargetCarBody);
        WheelFL = TargetCarObj.transform.FindChild(TargetCarFL);
        WheelRL = TargetCarObj.transform.FindChild(TargetCarRL);
        WheelFR = TargetCarObj.transform.FindChild(TargetCarFR);
        WheelRR = TargetCarObj.transform.FindChild(TargetCarRR);
        Chejia = TargetCarObj.transform.FindChild(TargetCarChejia);

        // The body is a direct child here, unlike the car/body path of the normal car.
        Transform CarBody = ToInstallCar.transform.FindChild(JumpSelfBody);

        if (ToInstallCar.transform.FindChild(JumpSelfWheelFL) != null)
        {
            ToInstallCar.transform.FindChild(JumpSelfWheelFL).position = CarBody.position - Body.position + WheelFL.position;
            ToInstallCar.transform.FindChild(JumpSelfWheelSuspensionFL).position = CarBody.position - Body.position + WheelFL.position;
        }

        if (ToInstallCar.transform.FindChild(JumpSelfWheelFR) != null)
        {
            ToInstallCar.transform.FindChild(JumpSelfWheelFR).position = CarBody.position - Body.position + WheelFR.position;
            ToInstallCar.transform.FindChild(JumpSelfWheelSuspensionFR).position = CarBody.position - Body.position + WheelFR.position;
        }

        if (ToInstallCar.transform.FindChild(JumpSelfWheelRL) != null)
        {
            ToInstallCar.transform.FindChild(JumpSelfWheelRL).position = CarBody.position - Body.position + WheelRL.position;
            ToInstallCar.transform.FindChild(JumpSelfWheelSuspensionRL).position = CarBody.position - Body.position + WheelRL.position;
        }

        if (ToInstallCar.transform.FindChild(JumpSelfWheelRR) != null)
        {
            ToInstallCar.transform.FindChild(JumpSelfWheelRR).position = CarBody.position - Body.position + WheelRR.position;
            ToInstallCar.transform.FindChild(JumpSelfWheelSuspensionRR).position = CarBody.position - Body.position + WheelRR.position;
        }

        if (ToInstallCar.transform.FindChild(JumpSelfChejia) != null)
        {
            ToInstallCar.transform.FindChild(JumpSelfChejia).position = CarBody.position - Body.position + Chejia.position;
        }
    }

    /// <summary>
    /// Handles cars with neither controller; the guard rejects either component, which matches the
    /// final branch of Fix.
    /// </summary>
    public void FixGarageCar()
    {
        if (ToInstallCar.GetComponent<JumpRaceCar>() || ToInstallCar.GetComponent<XCarController>())
        {
            Debug.LogError("Not A Garage Car");
            return;
        }

        string[] nameParts = ToInstallCar.name.Split(new char[] { 'y' });

        int carIndex = int.Parse(nameParts[1]);

        Clear();

        GameObject TargetCarObj = TargetCar[carIndex - 1];

        if ((TargetCarObj.transform.eulerAngles - ToInstallCar.transform.eulerAngles).sqrMagnitude > 0.1f)
        {
            Debug.LogError("Angle Is Not Equal");
            return;
        }

        Body = TargetCarObj.transform.FindChild(TargetCarBody);
        WheelFL = TargetCarObj.transform.FindChild(TargetCarFL);
        WheelRL = TargetCarObj.transform.FindChild(TargetCarRL);
        WheelFR = TargetCarObj.transform.FindChild(TargetCarFR);
        WheelRR = TargetCarObj.transform.FindChild(TargetCarRR);
        Chejia = TargetCarObj.transform.FindChild(TargetCarChejia);

        // Garage cars get only wheel and chejia placement, each by the same body-offset rule.
        Transform CarBody = ToInstallCar.transform.FindChild(GarageCarBody);

        if (ToInstallCar.transform.FindChild(GarageCarWheelFL) != null)
        {
            ToInstallCar.transform.FindChild(GarageCarWheelFL).position = CarBody.position - Body.position + WheelFL.position;
        }

        if (ToInstallCar.transform.FindChild(GarageCarWheelFR) != null)
        {
            ToInstallCar.transform.FindChild(GarageCarWheelFR).position = CarBody.position - Body.position + WheelFR.position;
        }

        if (ToInstallCar.transform.FindChild(GarageCarWheelRL) != null)
        {
            ToInstallCar.transform.FindChild(GarageCarWheelRL).position = CarBody.position - Body.position + WheelRL.position;
        }

        if (ToInstallCar.transform.FindChild(GarageCarWheelRR) != null)
        {
            ToInstallCar.transform.FindChild(GarageCarWheelRR).position = CarBody.position - Body.position + WheelRR.position;
        }

        if (ToInstallCar.transform.FindChild(GarageCarCheJia) != null)
        {
            ToInstallCar.transform.FindChild(GarageCarCheJia).position = CarBody.position - Body.position + Chejia.position;
        }
    }

    /// <summary>
    /// Checks XCarController first, so a car carrying both components is treated as a normal car.
    /// </summary>
    public void Fix()
    {
        if(ToInstallCar.GetComponent<XCarController>())
        {
            FixNormalCar();
        }
        else if(ToInstallCar.GetComponent<JumpRaceCar>())
        {
            FixJumpCar();
        }
        else
        {
            FixGarageCar();
        }
    }
}
