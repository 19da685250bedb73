/*
 * Holds an order id and a product name as two public strings.
 */
using UnityEngine;

namespace Garvibex
{
	public class AfterLoginCharge
	{
		public	string 					orderid;
		public  string                  productName;
	}
}
