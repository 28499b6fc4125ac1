/*
 * An empty MonoBehaviour component that declares no fields and no behavior.
 */
using Save;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

public class BoatView : MonoBehaviour
{

}
