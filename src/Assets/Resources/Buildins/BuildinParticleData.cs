namespace Garvibex{

public class BuildinParticleData
{
	public string ParticleData = "Id,ParticleName,RunTime";
}
}
