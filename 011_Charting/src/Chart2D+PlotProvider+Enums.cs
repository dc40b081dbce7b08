using System;namespace Charting {public enum Alignment:int{Left=0,Center=1,Right=2}}
