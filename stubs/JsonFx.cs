// Stand-in for JsonFx (namespace JsonFx.Json): the game's scripts import it but call nothing from it.
namespace JsonFx.Json { }
