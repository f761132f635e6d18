// GameHandler imports this namespace and uses nothing from it.
namespace Assets.Scripts.Utils { }
