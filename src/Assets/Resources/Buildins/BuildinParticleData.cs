/*
 * Holds one row, whose RunTime is -1.
 */
namespace Garvibex{

public class BuildinParticleData
{
	public string ParticleData = "Id,ParticleName,RunTime^40050,FX_compose,-1";
}
}
