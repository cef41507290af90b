/*
 * Placeholder with no effect, so the rack passes audio through it unchanged.
 */
using UnityEngine;

public class ModuleEmpty : Module {
	
	protected override void _Start(){
		
	}
	
	protected override void _Update(){
		
	}
}
