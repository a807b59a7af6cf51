/*
 * Empty MonoBehaviour whose explicit constructor does nothing.
 */
using UnityEngine;

namespace Testing
{
    public class TestingJalnetix : MonoBehaviour
    {
    	public TestingJalnetix()
    	{
    	}
    }
}
