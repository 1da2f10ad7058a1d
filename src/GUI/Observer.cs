/*
 * Defines a single callback method that receives an untyped model object.
 */
using System;
namespace PELVONIX.GUI
{
	public interface Observer
	{
		void update(Object model);
	}
}
