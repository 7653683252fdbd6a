/*
 * Two format choices; Format16 is 0 and is therefore the default value.
 */
namespace Arction.LightningChartUltimate.SlimDx
{
	enum IndexBufferFormat
	{
		Format16,
		Format32
	}
}
