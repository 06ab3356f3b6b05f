/*
 * Vehicle controller for the APC that adds nothing to BaseVehicleController.
 */
namespace Battle_Royale
{
    public class APCController : BaseVehicleController
    {
    }
}
