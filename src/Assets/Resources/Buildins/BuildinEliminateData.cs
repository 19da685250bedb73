/*
 * Holds three rows; AutoRecover and RecoverCD are 0 in each of them.
 */
namespace Garvibex{

public class BuildinEliminateData
{
	public string EliminateData = "id,description,EliminateType,EliminateArg1,AutoRecover,RecoverCD^110001,自身消除一次,0,1,0,0^110006,自身消除一次（锁链）,0,1,0,0^110017,收集,2,-1,0,0";
}
}
