/*
 * Moves a prize in a coroutine: X advances by _speed per second and Y follows a sine of game time,
 * with an optional spin at _rotSpeed degrees per second. SetParams has to supply the transform and
 * motion values first. StartFly then runs the loop until StopFly clears fly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrizeFlyControl : MonoBehaviour {
		Transform mT;
		public float _speed;
		public float _amplitude;
		public float _freq;
		public float _offset;
		public bool _rotation;
		public Vector3 _rotSpeed;
		public float _timeOffset;
		float x,y;
		public bool fly;
		public void SetParams(Transform t, FlyPrizeParams _params){
				mT = t;
				_speed = _params._speed;
				_amplitude = _params._amplitude;
				_freq = _params._freq;
				_offset = _params._offset;
				_rotation = _params._rotation;
				_rotSpeed = _params._rotSpeed;
				_timeOffset = _params._timeOffset;
		}
	
		public void StartFly() {
				// Coroutines cannot start on an inactive object, so the call does nothing while
				// the object is disabled.
				if(gameObject.activeSelf) StartCoroutine(Fly());
		}

		public void StopFly() {
				fly = false;
		}
		
		IEnumerator Fly() {
				fly = true;
				if(!_rotation)
						mT.rotation = Quaternion.identity;
				while(fly) {
						x = mT.position.x + _speed * Time.deltaTime;
						// Y is set outright rather than offset: with _amplitude 2 and _offset 1 it
						// swings between -1 and 3, and _timeOffset shifts the phase.
						y = Mathf.Sin((Time.time + _timeOffset) * _freq) * _amplitude + _offset;
						mT.position = new Vector3(x, y, mT.position.z);
						if(_rotation) {
								Vector3 rs = _rotSpeed * Time.deltaTime;
								mT.localRotation *= Quaternion.Euler(rs);
						}
						yield return null;
				}
		}





}
