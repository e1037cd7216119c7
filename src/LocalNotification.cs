/*
 * A plain class with no fields and a constructor that does nothing.
 */
using UnityEngine;

public class LocalNotification {

    public LocalNotification(){
	}
}
