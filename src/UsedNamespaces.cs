// Namespaces that the scripts import and that hold none of the types they use in this program.
namespace AF
{
}

namespace AMF
{
}

namespace AssetBundles
{
}

namespace Core.StateMachine
{
}

namespace Engine.Utilities
{
}

namespace Gifts
{
}

namespace InapplePurchases
{
}

namespace LGNFacebook
{
}

namespace LevelObjectInformation
{
}

namespace MinigamePresents.Engine
{
}

namespace Ntyg
{
}

namespace Orienteer
{
}

namespace P31RestKit
{
}

namespace Pvp
{
}

namespace RssResourcePacks
{
}

namespace ZipCore
{
}

namespace behaviors
{
}

namespace clientConstants
{
}

namespace collections
{
}

namespace com.F4.RunMode.RunGUISystem
{
}

namespace content
{
}

namespace engine
{
}

namespace engine.helpers
{
}

namespace engine.impl.repair_manager
{
}

namespace engine.streaming
{
}

namespace evbeNiaUi
{
}

namespace evbenia.Bonuses
{
}

namespace evbenia.data
{
}

namespace evbenia.gamerules
{
}

namespace evbenia.gamestate
{
}

namespace evbenia.release
{
}

namespace evbenia.ui
{
}

namespace evbenia.unitytweening
{
}

namespace farm.machine
{
}

namespace holders
{
}

namespace lgcommon
{
}

namespace lglib
{
}

namespace main
{
}

namespace play.artikulbox
{
}

namespace play.markets
{
}

namespace player.CommandTransaction
{
}

namespace player.Repair
{
}

namespace player.ShopTypes
{
}

namespace player.abilities
{
}

namespace player.farm
{
}

namespace player.holidayevents
{
}

namespace player.model
{
}

namespace player.tricks
{
}

namespace quest
{
}

namespace rmc
{
}

namespace tutorial
{
}

namespace utils
{
}
