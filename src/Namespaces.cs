// Namespaces that the sources import (Ship.Artefacts, Explore, ConfigPanel_script) and that hold no types of their own.
namespace Auto_WEAPON { }
namespace ExploreLogic { }
namespace Models.Profile { }
